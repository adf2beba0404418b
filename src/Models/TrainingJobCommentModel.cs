/*
 * Ties a comment to an identifier and an optional training job number.
 */
namespace EvvoTia.Models
{
    public class TrainingJobCommentModel
    {
        public string? Identifier { get; set; }
        public string? Comment { get; set; }
        public int? TrainingJobNumber { get; set; }
    }
}
