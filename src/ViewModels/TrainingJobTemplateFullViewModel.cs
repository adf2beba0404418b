/*
 * A training job template file with name, description and word count; its strings start null until
 * set.
 */
namespace EvvoTia.ViewModels
{
    public class TrainingJobTemplateFullViewModel
    {
        public string FileUrl { get; set; } = null!;
        public string Description { get; set; } = null!;
        public string Name { get; set; } = null!;
        public int WordCount { get; set; }
        public int Id { get; set; }
    }
}
