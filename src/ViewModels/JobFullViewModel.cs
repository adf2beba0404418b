/*
 * A flat job record combining identifiers, status flags, audio positions, file URLs, lifecycle
 * timestamps and a nested customer. Nullable members mark values that may be absent, while
 * non-nullable strings marked null! still start null.
 */
using System;

namespace EvvoTia.ViewModels
{
    public class JobFullViewModel
    {
        public int Id { get; set; }
        public int JobTypeId { get; set; }
        public int CustomerId { get; set; }
        public JobStatus JobStatus { get; set; }
        public bool IsPartialJob { get; set; }
        public bool NeedsProofing { get; set; }
        /// <summary>
        /// The null! initializer only silences nullable warnings; JobIdentifier and SourceFileUrl
        /// stay null until a deserializer or caller sets them.
        /// </summary>
        public string JobIdentifier { get; set; } = null!;
        public string? CustomFilename { get; set; }
        public int JobLengthInSecs { get; set; }
        public int JobLengthInPages { get; set; }
        public bool IsUrgent { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string SourceFileUrl { get; set; } = null!;
        public bool ProofingRequired { get; set; }
        /// <summary>
        /// These positions, like JobLengthInSecs, are whole ints, so any finer audio position must
        /// be rounded to fit.
        /// </summary>
        public int LastAudioPositionTypedInSecs { get; set; }
        public int LastAudioPositionProofedInSecs { get; set; }
        public int MaxAudioPositionNeedingProofInSecs { get; set; }
        /// <summary>
        /// AssignedTypistId, TypistId and ProofreaderId are separate nullable IDs, so each may be
        /// null on its own.
        /// </summary>
        public int? AssignedTypistId { get; set; }
        public string? AssignedTypistName { get; set; }
        public DateTime? MaturityDateTime { get; set; }
        public int? GroupId { get; set; }
        public int? TemplateId { get; set; }
        public DateTime? UpdatedDateTime { get; set; }
        public string? JobDocumentUrl { get; set; }
        public JobSource JobSource { get; set; }
        public int BillingId { get; set; }
        public bool NoAudio { get; set; }
        public JobWordFormat? JobWordFormat { get; set; }
        public DateTime? AssignedDateTime { get; set; }
        public DateTime? CompletedDateTime { get; set; }
        public DateTime? TypistSubmittedDateTime { get; set; }
        public string SourceFileName { get; set; }
        public int? TypistId { get; set; }
        public int? ProofreaderId { get; set; }
        public int GrossWords { get; set; }
        public string MobileVersion { get; set; }
        /// <summary>
        /// Customer has no initializer and is null unless the source fills it.
        /// </summary>
        public CustomerFullViewModel Customer { get; set; }
        public string? AudioMapUrl { get; set; }
        public string? AiTranscriptUrl { get; set; }
        public string? GrammarCheckUrl { get; set; }
        public int? TypistAuditId { get; set; }
        /// <summary>
        /// GrammarWasChecked and GrammarCheckFailed are independent bools, so all four combinations
        /// can be represented.
        /// </summary>
        public bool GrammarWasChecked { get; set; }
        public bool GrammarCheckFailed { get; set; }
    }
}
