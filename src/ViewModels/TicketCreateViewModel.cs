/*
 * Input for opening a ticket: only the category ID is non-nullable, while the job link and all
 * text fields may be null.
 */
namespace EvvoTia.ViewModels
{
    public class TicketCreateViewModel
    {
        public int TicketCategoryId { get; set; }
        public int? JobId { get; set; }
        public string? Summary { get; set; }
        public string? Description { get; set; }
        public string? JobIdentifier { get; set; }
    }
}
