/*
 * An ID and name pair for a ticket category; Name starts null until set.
 */
namespace EvvoTia.ViewModels
{
    public class TicketCategoryFullViewModel
    {
        public int Id { get; set; }
        public string Name { get; set; } = null!;
    }
}
