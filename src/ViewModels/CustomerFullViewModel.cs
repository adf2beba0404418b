/*
 * A plain data holder for a customer account. Nullable ids link it to a group and to preference,
 * permission, admin, job type and billing settings, alongside a nested user view model.
 */
using System;
using EvvoTia.Models;

namespace EvvoTia.ViewModels
{
    public class CustomerFullViewModel
    {
        public int Id { get; set; }
        public int? GroupId { get; set; }
        public bool IsGroupManager { get; set; }
        public UserFullViewModel User { get; set; }
        public DateTime? DeletedDateTime { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string Company { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Decimal keeps base-10 amounts exact, so for example 0.10 plus 0.20 gives exactly 0.30
        /// with no rounding error.
        /// </summary>
        public decimal SpendingCap { get; set; }
        public decimal Credits { get; set; }
        public int? PreferenceId { get; set; }
        public int? PermissionId { get; set; }
        public int? AdminSettingId { get; set; }
        public int? JobTypeSettingId { get; set; }
        public int? BillingId { get; set; }
        public int ProofingFrequency { get; set; }
        public string LegacyAccountNumber { get; set; }
        public string Pin { get; set; }
    }
}
