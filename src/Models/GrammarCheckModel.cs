/*
 * One grammar finding: its context, a suggestion, and its span as a start index plus a length.
 */
namespace EvvoTia.Models
{
    public class GrammarCheckModel
    {
        public string? Context { get; set; }
        public string? Suggestion { get; set; }
        public int StartIndex { get; set; }
        public int Length { get; set; }
    }
}
