/*
 * Ties a change to a shift claim to a ticket, with the change's status and the shift's start and
 * end times.
 */
using System;

namespace EvvoTia.ViewModels
{
    public class TypistScheduleShiftClaimChangeFullViewModel
    {
        public int Id { get; set; }
        public int TicketId { get; set; }
        public int TypistScheduleShiftClaimId { get; set; }
        public ShiftClaimChangeStatus ShiftClaimChangeStatus { get; set; }
        public DateTime ShiftStartDateTime { get; set; }
        public DateTime ShiftEndDateTime { get; set; }
    }
}
