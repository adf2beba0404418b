/*
 * Holds one history record whose customer, group and job links are each nullable, plus a note,
 * author name, kind and creation time.
 */
using System;

namespace EvvoTia.ViewModels
{
    public class HistoryFullViewModel
    {
        public int? CustomerId { get; set; }
        public int? GroupId { get; set; }
        public int? JobId { get; set; }
        public string? Note { get; set; }
        public string? CreatedByUserName { get; set; }
        public HistoryType HistoryType { get; set; }
        public DateTime CreatedDateTime { get; set; }
    }
}
