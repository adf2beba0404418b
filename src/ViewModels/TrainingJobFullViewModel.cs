/*
 * Describes a training job with its audio length, page count, file, text fields and picture
 * segments.
 */
using System.Collections.Generic;

namespace EvvoTia.ViewModels
{
    public class TrainingJobFullViewModel
    {
        /// <summary>
        /// The constructor starts the segment list empty, so code can iterate it without a null
        /// check when no segments are supplied.
        /// </summary>
        public TrainingJobFullViewModel()
        {
            TrainingJobPictureSegments = new List<TrainingJobPictureSegmentFullViewModel>();
        }
        public int Id { get; set; }
        public int RawAudioLength { get; set; }
        public int PagesCount { get; set; }
        public string FileName { get; set; } = null!;
        public string Description { get; set; } = null!;
        public string Instructions { get; set; } = null!;
        public string FileUrl { get; set; } = null!;
        public int TrainingJobNumber { get; set; }
        public List<TrainingJobPictureSegmentFullViewModel> TrainingJobPictureSegments { get; set; }
    }
}
