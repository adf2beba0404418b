/*
 * Places one picture file at an audio position in seconds, with an orientation flag and an Index.
 */
using System;

namespace EvvoTia.ViewModels
{
    public class JobPictureSegmentFullViewModel
    {
        public int AudioPositionInSecs { get; set; }
        public bool IsLandscape { get; set; }
        public int Index { get; set; }
        public string FileUrl { get; set; } = null!;
    }
}
