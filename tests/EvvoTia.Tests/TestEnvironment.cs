using System.Runtime.CompilerServices;

namespace EvvoTia.Tests
{
    // Every run keeps its local store (LocalApplicationData) in a new temporary home, never a user's.
    static class TestEnvironment
    {
        [ModuleInitializer]
        internal static void Initialize()
        {
            var home = Path.Combine(Path.GetTempPath(), "evvotia-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
            Environment.SetEnvironmentVariable("MONO_WINFORMS_XIM_STYLE", "disabled");
        }
    }
}
