/*
 * A flattened ticket view: its own IDs, status and responsibility, optional links to a job or a
 * typist training job, and display names for the typist, category, job assignee, last updater and
 * claimer.
 */
using System;

namespace EvvoTia.ViewModels
{
    public class TicketFullViewModel
    {
        public int Id { get; set; }
        public int TypistId { get; set; }
        public int TicketCategoryId { get; set; }
        public int TicketQueueId { get; set; }
        /// <summary>
        /// JobId and TypistTrainingJobId are both nullable, so a ticket may reference either kind
        /// of job or neither.
        /// </summary>
        public int? JobId { get; set; }
        public int? TypistTrainingJobId { get; set; }
        public string Summary { get; set; } = null!;
        public DateTime? UpdatedDateTime { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string TypistName { get; set; } = null!;
        public string TicketCategoryName { get; set; } = null!;
        public string? JobIdentifier { get; set; }
        public string? TrainingJobName { get; set; }
        public JobStatus? JobStatus { get; set; }
        public string JobAssignedTypistName { get; set; }
        public string LastUpdatedByUserName { get; set; }
        public bool LastUpdatedByManageUser { get; set; }
        public TicketStatus TicketStatus { get; set; }
        public TicketResponsibility TicketResponsibility { get; set; }
        public string ClaimedByUserName { get; set; }
        public CannedResponseType TicketCannedResponseType { get; set; }
    }
}
