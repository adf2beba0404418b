/*
 * Extends the editable user fields with email, a manage-user flag, lock time and four nullable UTM
 * campaign strings.
 */
using System;

namespace EvvoTia.ViewModels
{
    public class UserFullViewModel : UserUpdateViewModel
    {
        public string EmailAddress { get; set; } = null!;
        public bool IsManageUser { get; set; }
        public DateTime? LockedDateTime { get; set; }
        public string? UtmCampaign { get; set; }
        public string? UtmSource { get; set; }
        public string? UtmMedium { get; set; }
        public string? UtmContent { get; set; }
    }
}
