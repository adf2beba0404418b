/*
 * A full typist profile: the linked user account, type, payment method, proofing settings,
 * capabilities, tier, disable reasons, document URLs, time zone and nested onboarding data.
 */
using System;
using EvvoTia.Models;

namespace EvvoTia.ViewModels
{
    public class TypistFullViewModel
    {
        public int Id { get; set; }

        /// <summary>
        /// User starts null despite its non-nullable type, so whoever builds this view must set it.
        /// </summary>
        public UserFullViewModel User { get; set; } = null!;

        public DateTime? DeletedDateTime { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public int ProofCounter { get; set; }

        public int ProofingFrequency { get; set; }

        public TypistType TypistType { get; set; }

        public TypistPaymentMethod TypistPaymentMethod { get; set; }

        public DateTime LastHeartBeatDateTime { get; set; }

        public decimal JobRatingAverage { get; set; }

        public bool CanProof { get; set; }

        public bool CanDoPartialSingleJobs { get; set; }

        public bool CanDoPartialMultiJobs { get; set; }

        public int? TypistTierId { get; set; }
        public string TypistTierName { get; set; } = null!;

        /// <summary>
        /// Both disable reasons are nullable enums, so null stands for no reason recorded.
        /// </summary>
        public ApplicantDisableReason? ApplicantDisableReason { get; set; }
        public TypistDisableReason? TypistDisableReason { get; set; }

        public string? TaxFormUrl { get; set; }

        public string? PhotoIdUrl { get; set; }
        public DateTime? UpdatedDateTime { get; set; }
        public TimeZone TimeZone { get; set; }

        /// <summary>
        /// TypistData has no initializer and is null unless filled.
        /// </summary>
        public TypistDataFullViewModel TypistData { get; set; }

        public string? TrainingJobReviewerName { get; set; }

        public bool IsAdmin { get; set; }
    }
}
