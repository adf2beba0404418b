/*
 * A heartbeat payload with the audio percentage, an optional job or training job ID, and the
 * BelvoViaVersion string.
 */
namespace EvvoTia.ViewModels
{
    public class TypistHeartbeatViewModel
    {
        public int AudioPercentage { get; set; }
        public int? JobId { get; set; }
        public int? TypistTrainingJobId { get; set; }
        public string BelvoViaVersion { get; set; }
    }
}
