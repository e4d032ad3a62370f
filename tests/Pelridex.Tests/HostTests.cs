using Android.Host;
using Xunit;

namespace Pelridex.Tests
{
    /// <summary>
    /// The two apps started through the launcher as the phone starts them, with their Android registrations.
    /// </summary>
    public class HostTests
    {
        /// <summary>
        /// Starts a head's built app with a data folder of its own, runs the touch commands and ends the app.
        /// </summary>
        internal static void WithApp(string folder, string assembly, Action<Phone, StringWriter> use)
        {
            var data = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("pelridex-app-").FullName);
            var device = new StringWriter();
            var phone = Android.Host.Launcher.Start(Path.Combine(AppContext.BaseDirectory.Replace(Path.Combine("tests", "Pelridex.Tests"), folder), assembly), device);
            try
            {
                use(phone, device);
            }
            finally
            {
                phone.Dispose();
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            }
        }

        [Fact]
        public void MainAppStartsToTheChartWithItsDeviceServices()
        {
            WithApp("Pelridex.VA.Droid", "Pelridex.VA.Droid.dll", (phone, device) =>
            {
                Assert.StartsWith("[MainHelpPage]", phone.Screen);
                var chart = phone.Run("tap Close");
                Assert.StartsWith("[ChartPage]", chart);
                Assert.Contains("chartSelectedPicker", chart);
                Assert.Contains("predefinedDistancesPicker: \"3 m\"", chart);
                phone.Run("tap settingsButton");
                phone.Run("toggle voiceOnSwitch");
                phone.Run("toggle UseAppBrightness");
                phone.Run("back");
                phone.Run("swipe left");
                phone.Run("swipe left");
                Assert.Contains("keep screen on", device.ToString());
                Assert.Contains("brightness 0.8", device.ToString());
                Assert.Contains("vibrate 40 ms" + Environment.NewLine, device.ToString());
                Assert.Contains("speak: ", device.ToString());
                Assert.DoesNotContain("crash", device.ToString());

                // The startup help was closed for good: a fresh start goes straight to the chart.
                Assert.StartsWith("[ChartPage]", phone.Run("restart"));
            });
        }

        [Fact]
        public void EAppHidesTheChartPickerAndShowsTheEChart()
        {
            WithApp("Pelridex.E.Droid", "Pelridex.E.Droid.dll", (phone, device) =>
            {
                // Back closes the startup help without turning it off: it shows once a start, and
                // closing a later page (here the auto-play help) neither brings it back nor stops play.
                phone.Run("back");
                var chart = phone.Run("wait 1500");
                Assert.StartsWith("[ChartPage]", chart);
                Assert.DoesNotContain("chartSelectedPicker", chart);
                Assert.Contains("mainLabel: \"E\"", chart);
                Assert.Contains("mainLabel: \"E\"", phone.Run("swipe left"));
                phone.Run("tap playButton");
                Assert.StartsWith("[AutoPlayHelpPage]", phone.Run("wait 2000"));
                phone.Run("tap Close");
                var playing = phone.Run("wait 1500");
                Assert.StartsWith("[ChartPage]", playing);
                Assert.Contains("pausePlayButton", playing);
                Assert.Contains("vibrate 40 ms", device.ToString());
                Assert.DoesNotContain("crash", device.ToString());
            });
        }
    }
}
