/*
 * One transcribed word with its speaker, integer start and end, and confidence score.
 */
namespace EvvoTia.Models
{
    public class WordModel
    {
        public string? text { get; set; }
        public string? speaker { get; set; }
        public int start { get; set; }
        public int end { get; set; }
        public double confidence { get; set; }
    }
}
