using System.Runtime.CompilerServices;
using Android.Host;

namespace Pelridex.Tests
{
    /// <summary>
    /// Gives the test run the phone's platform services and its own app data folder.
    /// </summary>
    static class TestHost
    {
        [ModuleInitializer]
        internal static void Init()
        {
            var data = Path.Combine(Path.GetTempPath(), "pelridex-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            AndroidHost.Install();
        }
    }
}
