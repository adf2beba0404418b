/*
 * Holds document output settings (word format, delivery method, font face and size) plus boolean
 * toggles for emails, logo and primary-email suppression.
 */
namespace EvvoTia.ViewModels
{
    public class PreferenceFullViewModel
    {
        public JobWordFormat JobWordFormat { get; set; }
        public JobDeliveryMethod JobDeliveryMethod { get; set; }
        public JobFontTypeface JobFontTypeface { get; set; }
        /// <summary>
        /// JobFontSize is a plain int; no range is enforced here.
        /// </summary>
        public int JobFontSize { get; set; }
        public bool IsEmailAnnouncementsEnabled { get; set; }
        public bool IsJobReceivedEmailsEnabled { get; set; }
        public bool IsLogoEnabled { get; set; }
        public bool IsJobCompletedEmailsEnabled { get; set; }
        public bool SuppressPrimaryEmail { get; set; }
    }
}
