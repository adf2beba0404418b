/*
 * Heartbeat reply flags for a requeued current job and a pending ticket, with an optional ticket
 * URL.
 */
namespace EvvoTia.ViewModels
{
    public class TypistHeartbeatResponseViewModel
    {
        public bool CurrentJobHasBeenRequeued { get; set; }
        public bool TicketPendingResponse { get; set; }
        public string? TicketUrl { get; set; }
    }
}
