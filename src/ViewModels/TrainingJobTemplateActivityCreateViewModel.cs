/*
 * Both IDs are nullable, so either kind of template can be referenced.
 */
namespace EvvoTia.ViewModels
{
    public class TrainingJobTemplateActivityCreateViewModel
    {
        public int? TrainingJobTemplateId { get; set; }
        public int? TemplateId { get; set; }
    }
}
