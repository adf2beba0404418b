/*
 * A training job picture segment: audio position in seconds, orientation and index, with no file
 * URL.
 */
using System;

namespace EvvoTia.ViewModels
{
    public class TrainingJobPictureSegmentFullViewModel
    {
        public int Id { get; set; }
        public int TrainingJobId { get; set; }
        public int AudioPositionInSecs { get; set; }
        public bool IsLandscape { get; set; }
        public int Index { get; set; }
    }
}
