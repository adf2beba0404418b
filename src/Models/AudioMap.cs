/*
 * Holds two lookups into audio time in seconds, one keyed by document position and one keyed by
 * word.
 */
namespace EvvoTia.Models
{
    public class AudioMap
    {
        public AudioMap()
        {
            DocumentPositionToAudioPositionInSecsMap = new();
            WordToAudioPositionInSecsMap = new();
        }

        public Dictionary<int, int> DocumentPositionToAudioPositionInSecsMap { get; set; }
        public Dictionary<string, int> WordToAudioPositionInSecsMap { get; set; }
    }
}
