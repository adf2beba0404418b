/*
 * A broadcast to typists: boolean audience flags, a job type ID list, subject and message text,
 * and a file carried as a name plus raw bytes.
 */
using System;
using System.Collections.Generic;

namespace EvvoTia.ViewModels
{
    public class TypistBroadcastFullViewModel
    {
        public bool SendToTypists { get; set; }
        public bool SendToTypistsAssignedAJob { get; set; }
        public bool SendToTypistsCurrentlyScheduled { get; set; }
        public bool SendToProofreaders { get; set; }
        public bool SendToTrainees { get; set; }
        public string Subject { get; set; } = null!;
        public string Message { get; set; } = null!;
        /// <summary>
        /// JobTypeIds has no initializer, so it is null unless assigned.
        /// </summary>
        public List<int> JobTypeIds { get; set; }
        public string FileName { get; set; } = null!;
        public byte[] FileBytes { get; set; } = null!;
        public int Id { get; set; }
        public DateTime CreatedDateTime { get; set; }
    }
}
