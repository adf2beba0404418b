/*
 * SQLite row for one locally saved document. It holds the document's bytes and a second
 * rating-form byte array, the job or training job it belongs to, timestamps, notes, and several
 * JSON payloads stored as text columns. DocumentMetadataRepository finds rows by Id, JobId or
 * TypistTrainingJobId.
 */
using SQLite;

namespace EvvoTia.Models
{
    public class DocumentMetadata
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int? JobId { get; set; }
        public int? TypistTrainingJobId { get; set; }
        public bool IsSubmitted { get; set; }
        public byte[]? DocumentBytes { get; set; }
        public byte[]? RatingFormDocumentBytes { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime UpdatedDate { get; set; }
        public string? Filename { get; set; }
        public string? Notes { get; set; }

        public string? CommentsToProofreader { get; set; }
        public string? AudioMapJsonString { get; set; }

        public string? AiTranscriptJsonString { get; set; }

        public string? GrammarCheckJsonString { get; set; }
    }
}
