/*
 * A plain data holder for management instructions text, a moniker and optional customer and group
 * ids.
 */
namespace EvvoTia.ViewModels
{
    public class AdminSettingFullViewModel
    {
        public string ManagementInstructions { get; set; }
        public string Moniker { get; set; }
        public int? CustomerId { get; set; }
        public int? GroupId { get; set; }
    }
}
