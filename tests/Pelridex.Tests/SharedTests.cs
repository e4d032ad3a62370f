/*
 * Checks the casing-blind name lookup of ScoresDb, that settings set through SettingsViewModel
 * survive Settings.Load, and the about texts for each ProductType. The last two tests reset the
 * shared Settings when they finish.
 */
using Microsoft.Maui.Storage;
using Pelridex.VA;
using Pelridex.VA.DB;
using Pelridex.VA.Languages;
using Pelridex.VA.Models;
using Pelridex.VA.ViewModels;
using Xunit;

namespace Pelridex.Tests
{
    /// <summary>
    /// The shared library: scores database, settings and the about page's product texts.
    /// </summary>
    public class SharedTests
    {
        [Fact]
        public async Task NameInOtherCasingIsFound()
        {
            await ScoresDb.SaveAsync("Casing Tester", new ScoreOfEye { Date = DateTime.Today, LR = true, VAS = 90 });

            // The lookup answers the stored spelling, and null, not an empty array, when no name
            // matches.
            Assert.Equal(new[] { "Casing Tester" }, await ScoresDb.NameExistsInDifferentCasing("casing TESTER"));
            Assert.Null(await ScoresDb.NameExistsInDifferentCasing("Nobody Else"));
        }

        [Fact]
        public void SettingsChangeOutlivesReload()
        {
            var viewModel = new SettingsViewModel { PopupCallback = (a, b, c) => Task.CompletedTask };
            viewModel.VoiceOn = true;
            viewModel.SelectedIntervalIndex = 5;
            viewModel.BrightnessFactor = 0.05M;

            // Load reads the values back, so these checks pass only if the setters saved them;
            // index 5 comes back as a 10 s interval and 0.05 as 0.1.
            Settings.Load();

            Assert.True(Settings.Instance.VoiceOn);
            Assert.Equal(10, Settings.Instance.PlayInterval);
            Assert.Equal(0.1M, Settings.Instance.BrightnessFactor);
            // Clearing and loading again keeps these values out of later tests.
            Preferences.Clear();
            Settings.Load();
        }

        [Theory]
        [InlineData(-1, "Pelridex VA Charts", "Snellen, Tumbling E, Landolt C, ETDRS, ETDRS Eur, HOTV, Numbers and Symbols", "VisualAcuityChartsPrivacyPolicy")]
        [InlineData(1, "Pelridex E Chart", "Pelridex E Chart", "TumblingEChartPrivacyPolicy")]
        [InlineData(0, "Pelridex Snellen Chart", "Pelridex Snellen Chart", "SnellenChartPrivacyPolicy")]
        public void AboutFollowsProductType(int productType, string appName, string charts, string privacyPath)
        {
            Settings.Instance.ProductType = productType;
            try
            {
                var viewModel = new AboutViewModel();

                Assert.Equal(appName, viewModel.AppName);
                Assert.Equal(string.Format(AppResources.ProductInfo1, charts), viewModel.ProductInfo1);
                Assert.Equal(UrlConstants.Home + privacyPath, viewModel.PrivacyPolicyUrl);
            }
            finally
            {
                // Later tests get -1, the VA Charts product of the first row.
                Settings.Instance.ProductType = -1;
            }
        }
    }
}
