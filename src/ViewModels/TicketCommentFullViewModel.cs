/*
 * One comment on a ticket, with the author's name, a manage-user flag and a timestamp.
 */
using System;

namespace EvvoTia.ViewModels
{
    public class TicketCommentFullViewModel
    {
        public int TicketId { get; set; }
        public string Note { get; set; }
        public string UserName { get; set; }
        public bool IsManageUser { get; set; }
        public DateTime CreatedDateTime { get; set; }
    }
}
