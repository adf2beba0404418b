/*
 * An ID and note for a typist reject reason.
 */
namespace EvvoTia.ViewModels
{
    public class TypistRejectReasonFullViewModel
    {
        public int Id { get; set; }
        public string Note { get; set; } = null!;
    }
}
