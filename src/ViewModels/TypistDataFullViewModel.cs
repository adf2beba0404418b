/*
 * Tracks a typist's onboarding and compliance milestones as nullable dates, where null means no
 * date is recorded. It also holds background check details, language and legal experience flags,
 * and a reference string.
 */
using System;

namespace EvvoTia.ViewModels
{
    public class TypistDataFullViewModel
    {
        public DateTime? HipaaCompletedDate { get; set; }
        public DateTime? LegalCompletedDate { get; set; }
        public DateTime? BackgroundCheckSignatureDate { get; set; }
        /// <summary>
        /// The signature is a plain string that is null unless assigned.
        /// </summary>
        public string BackgroundCheckSignature { get; set; }
        public DateTime? BackgroundCheckPassFailDateTime { get; set; }
        /// <summary>
        /// BackgroundCheckStatus is a non-nullable enum, so it always holds a value, which is the
        /// enum's zero member when unset.
        /// </summary>
        public BackgroundCheckStatus BackgroundCheckStatus { get; set; }
        public bool LegalExperience { get; set; }
        public bool SpanishFluency { get; set; }
        public string EvlaLinReference { get; set; }
        public DateTime? PersonalInfoSubmittedDateTime { get; set; }
        public DateTime? TypingTestPassedDate { get; set; }
        public DateTime? ContractSignedDate { get; set; }
        public DateTime? WorkHistorySubmittedDate { get; set; }
        public DateTime? WorkHistoryApprovedDate { get; set; }
        public DateTime? ApplicationSubmissionDate { get; set; }
        public DateTime? LmsTrainingCompletedDate { get; set; }
        public DateTime? TrainingJobsCompletedDate { get; set; }
        public DateTime? TaxFormSubmittedDate { get; set; }
        public DateTime? PhotoIdSubmittedDate { get; set; }
        public DateTime? UpdatedDateTime { get; set; }
    }
}
