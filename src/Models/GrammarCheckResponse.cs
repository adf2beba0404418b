/*
 * Holds the single corrected_text string returned by a grammar check.
 */
namespace EvvoTia.Models
{
    public class GrammarCheckResponse
    {
        public string? corrected_text { get; set; }
    }
}
