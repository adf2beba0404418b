/*
 * One training job as assigned to a typist: document URLs, status, timestamps, flags, reviewer,
 * file name, proof comments and the nested training job definition.
 */
using System;

namespace EvvoTia.ViewModels
{
    public class TypistTrainingJobFullViewModel
    {
        public int Id { get; set; }
        public int TypistId { get; set; }
        public string DocumentUrl { get; set; } = null!;
        public string CorrectedDocumentUrl { get; set; } = null!;
        public TrainingJobStatus TrainingJobStatus { get; set; }
        public DateTime AssignedDateTime { get; set; }
        /// <summary>
        /// ReviewedDateTime, TypedDateTime and UpdatedDateTime are nullable while AssignedDateTime
        /// is not, so only the assignment time always carries a value.
        /// </summary>
        public DateTime? ReviewedDateTime { get; set; }
        public DateTime? TypedDateTime { get; set; }
        public bool OncePartial { get; set; }
        public bool IsGroupConversation { get; set; }
        public string? ReviewerName { get; set; }
        public string CustomFileName { get; set; }
        public string ProofComments { get; set; }
        public TrainingJobFullViewModel TrainingJob { get; set; }
        public DateTime? UpdatedDateTime { get; set; }
    }
}
