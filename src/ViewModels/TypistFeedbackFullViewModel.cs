/*
 * An ID and note for a typist feedback entry.
 */
namespace EvvoTia.ViewModels
{
    public class TypistFeedbackFullViewModel
    {
        public int Id { get; set; }
        public string Note { get; set; } = null!;
    }
}
