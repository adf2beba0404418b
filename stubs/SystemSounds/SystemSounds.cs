// Stands in for System.Media.SystemSounds: these machines have no Windows system sounds, so
// playing one is a plain no-op that lets the caller go on.
namespace System.Media
{
    public class SystemSound
    {
        public void Play()
        {
        }
    }

    public static class SystemSounds
    {
        public static SystemSound Beep { get; } = new SystemSound();
    }
}
