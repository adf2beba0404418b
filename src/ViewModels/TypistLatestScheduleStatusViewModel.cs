/*
 * A schedule flag plus the locked-out job type IDs; the list has no initializer and starts null.
 */
using System.Collections.Generic;

namespace EvvoTia.ViewModels
{
    public class TypistLatestScheduleStatusViewModel
    {
        public bool IsScheduledToWork { get; set; }

        public List<int> LockedOutJobTypeIds { get; set; }
    }
}
