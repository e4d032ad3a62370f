/*
 * Tests that each page and popup builds its content, and that the settings button, its menu and
 * the back buttons lead between pages as expected. The first test builds pages directly on the UI
 * thread after creating an App. The others drive the running app through HostTests.WithApp,
 * sending text commands to the phone and checking the returned screen text, which begins with the
 * current page's name in brackets. The settings test runs twice: once on the default phone, and
 * once on a set screen size where the scores button is absent and settings opens a menu.
 */
using Android.Host;
using Pelridex.VA;
using Pelridex.VA.Models;
using Pelridex.VA.ViewModels;
using Pelridex.VA.Views;
using Xunit;

namespace Pelridex.Tests
{
    /// <summary>
    /// The pages as the app creates them, and the ways between them.
    /// </summary>
    public class ViewTests
    {
        [Fact]
        public void EveryPageAndPopupInflates()
        {
            AndroidHost.RunOnUiThread(() =>
            {
                // An App is created before any page is built, though the instance itself is not
                // kept.
                _ = new App();
                var chart = new ChartPage();

                // AboutPage needs the head's device information: the menu test opens it in the app.
                Assert.NotNull(chart.Content);
                // Each object is cast to IContentView, so one that does not implement it fails
                // with an invalid cast. HintPage is built through Activator with nonPublic set, so
                // its non-public parameterless constructor is used.
                Assert.All(new object[]
                {
                    new MainHelpPage(new ChartViewModel(false)), new AutoPlayHelpPage("help"), new SettingsPage(() => { }), new SettingsHelpPage(),
                    new FeedbackMessagePage(), new ScorePage(new CurrentScore()), new ScoreHelpPage("help", "more", false),
                    new ScoresPage(), new ScoresHelpPage(), new MenuPage(), new FeedbackMenuPage(chart), Activator.CreateInstance(typeof(HintPage), true)
                }, page => Assert.NotNull(((IContentView)page).PresentedContent));
            });
        }

        [Fact]
        public void SettingsButtonOpensSettingsOrTheMenuWhoseChoicesOpenTheirPages()
        {
            HostTests.WithApp("Pelridex.VA.Droid", "Pelridex.VA.Droid.dll", (phone, device) =>
            {
                phone.Run("tap Close");
                Assert.StartsWith("[SettingsPage]", phone.Run("tap settingsButton"));
                // Toggling Advanced raises an alert that is answered with OK before going back to
                // the chart.
                phone.Run("toggle Advanced");
                phone.Run("answer OK");
                phone.Run("back");

                // The default phone has room for the scores button: settings open at once.
                Assert.Contains("scoresButton", phone.Run("screen"));
                Assert.StartsWith("[SettingsPage]", phone.Run("tap settingsButton"));
            });

            // The variable is cleared in finally, so later tests get the default phone even if an
            // assertion fails.
            Environment.SetEnvironmentVariable("ANDROID_SCREEN", "1080x2280@480");
            try
            {
                HostTests.WithApp("Pelridex.VA.Droid", "Pelridex.VA.Droid.dll", (phone, device) =>
                {
                    phone.Run("tap Close");
                    phone.Run("tap settingsButton");
                    phone.Run("toggle Advanced");
                    phone.Run("answer OK");
                    phone.Run("back");

                    Assert.DoesNotContain("scoresButton", phone.Run("screen"));
                    // Without the scores button, tapping settingsButton shows a menu listing
                    // SettingsButton instead of opening settings.
                    Assert.Contains("Button SettingsButton", phone.Run("tap settingsButton"));
                    Assert.StartsWith("[SettingsPage]", phone.Run("tap SettingsButton"));
                    phone.Run("back");
                    phone.Run("tap settingsButton");
                    var scores = phone.Run("tap ScoresButton");
                    Assert.StartsWith("[ScoresPage]", scores);
                    // With no score recorded, the scores page shows a Hint alert, which must be
                    // answered before going back.
                    Assert.Contains("ALERT \"Hint\" No score is recorded yet.", scores);
                    phone.Run("answer OK");
                    phone.Run("back");
                    phone.Run("tap settingsButton");
                    Assert.StartsWith("[AboutPage] Pelridex VA Charts", phone.Run("tap AboutButton"));
                    phone.Run("back");
                    phone.Run("tap settingsButton");
                    // Back from the open menu returns to the chart.
                    Assert.StartsWith("[ChartPage]", phone.Run("back"));
                });
            }
            finally
            {
                Environment.SetEnvironmentVariable("ANDROID_SCREEN", null);
            }
        }

        [Fact]
        public void BackFromSettingsAfterAUnitChangeRefreshesTheChart()
        {
            HostTests.WithApp("Pelridex.VA.Droid", "Pelridex.VA.Droid.dll", (phone, device) =>
            {
                phone.Run("tap Close");
                phone.Run("tap settingsButton");
                phone.Run("pick unitPicker Foot");
                var chart = phone.Run("tap backBtn");

                // Choosing Foot replaces the distance picker with the foot one, starting at 10 ft.
                Assert.Contains("predefinedFootDistancesPicker: \"10 ft\"", chart);
                Assert.DoesNotContain("predefinedDistancesPicker", chart);
                // The chart still shows the foot picker after a restart, so the unit choice
                // persists.
                Assert.Contains("predefinedFootDistancesPicker: \"10 ft\"", phone.Run("restart"));
            });
        }
    }
}
