/*
 * One typist's work on one job: stream and submit types, creation and assignment times, typed and
 * proofed audio positions, seconds and word counts, and the typist's tier and proofing settings.
 */
using System;

namespace EvvoTia.ViewModels
{
    public class TypistJobRecordFullViewModel
    {
        public JobStreamType JobStreamType { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public DateTime JobAssignedDateTime { get; set; }
        public JobSubmitType JobSubmitType { get; set; }
        public int LastAudioPositionProofedInSecs { get; set; }
        public int LastAudioPositionTypedInSecs { get; set; }
        public bool TypistCanProof { get; set; }
        /// <summary>
        /// The word and second counters are plain ints with no range checks here.
        /// </summary>
        public int TotalSubmittedWords { get; set; }
        public int SecondsTyped { get; set; }
        public int WordsProofedCount { get; set; }
        public int WordsTypedCount { get; set; }
        public int JobEngineSettingId { get; set; }
        public int TypistId { get; set; }
        public int JobId { get; set; }
        public int SecondsProofed { get; set; }
        public string TypistName { get; set; } = null!;
        public int TypistTierId { get; set; }
        public int ProofCounter { get; set; }
        public int ProofingFrequency { get; set; }
    }
}
