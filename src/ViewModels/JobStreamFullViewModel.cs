/*
 * One job stream: its file URL, stream type, audio length in seconds and owning job ID.
 */
namespace EvvoTia.ViewModels
{
    public class JobStreamFullViewModel
    {
        public string FileUrl { get; set; }
        public JobStreamType JobStreamType { get; set; }
        public int AudioLengthInSecs { get; set; }
        public int JobId { get; set; }
    }
}
