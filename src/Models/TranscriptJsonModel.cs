/*
 * Shapes for two transcript JSON layouts. One has whole text, status and speaker utterances with
 * integer start and end. The other has results with double start_time and end_time, plus
 * alternatives carrying content, speaker and confidence.
 */
namespace EvvoTia.Models
{
    public class TranscriptModel
    {
        public string? id { get; set; }
        public string? text { get; set; }
        public string? status { get; set; }
        public List<UtteranceModel>? utterances { get; set; }
    }
    public class UtteranceModel
    {
        public string? text { get; set; }
        public string? speaker { get; set; }
        public int start { get; set; }
        public int end { get; set; }
        public double confidence { get; set; }
    }


    public class ResultModel
    {
        public double end_time { get; set; }
        public double start_time { get; set; }
        public List<AlternativeModel>? alternatives { get; set; }
    }

    public class AlternativeModel
    {
        public double confidence { get; set; }
        public string? content { get; set; }
        public string? speaker { get; set; }
    }
}
