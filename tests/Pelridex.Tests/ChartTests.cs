/*
 * Checks the chart's size and scoring arithmetic directly against FontCalculator, ChartRules and
 * ChartViewModel, then drives the built Android app through HostTests.WithApp for swipes and
 * auto-play. The expected numbers chain together: the 4.3633 mm height at 3 m gives a size of
 * 25.195 units, and that size times 10^logMAR decides which lines and rows fit on the 360-unit
 * width. The view-model tests change the static Settings.Instance and read Preferences, so they
 * rely on the constructor resetting culture, display and PPI first. In both the view-model and app
 * tests the chart opens on its largest line, decimal 0.1 at 3 m.
 */
using System.Globalization;
using Microsoft.Maui.Storage;
using Pelridex.VA.Models;
using Pelridex.VA.Operations;
using Pelridex.VA.ViewModels;
using Xunit;

namespace Pelridex.Tests
{
    /// <summary>
    /// The chart and score rules: optotype sizes, the lines that fit, scores in each result format, distance lists.
    /// The display is the Android stand-in's phone: 1080 x 2280 px, 440 ppi, density 3 (360 x 760 units).
    /// </summary>
    public class ChartTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so these resets run before every test;
        /// CustomPpi is cleared because one test sets it, and a value left behind would change
        /// every size computed afterwards.
        /// </summary>
        public ChartTests()
        {
            // Decimals are then written with a point, so expected strings such as "0.125" and
            // "20/12.5" hold on any machine.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            DeviceDisplayInfo.Instance.Init(3, 3, 1080, 2280, 440, 440, 480);
            Settings.Instance.CustomPpi = null;
        }

        // 5 arc-minutes = 0.00145444 rad; height = distance × tan(5′) × 10^logMAR.
        [Theory]
        [InlineData(3, 0, 4.3633)]
        [InlineData(6, 1.0, 87.266)]
        [InlineData(1, -0.3, 0.7290)]
        public void OptotypeHeightIsDistanceTimesTanFiveMinutesTimesTenToLogMar(decimal distance, decimal logMar, double mm)
        {
            // Worked: 3000 mm × 0.00145444 = 4.3633; 6000 × 0.00145444 × 10 = 87.266; 1000 ×
            // 0.00145444 × 0.5012 = 0.7290; all compared to two decimal places.
            Assert.Equal(mm, (double)FontCalculator.OptotypeHeight(distance, logMar), 2);
        }

        // 4.3633 mm / 25.4 × PPI / density 3.
        [Theory]
        [InlineData(null, 25.195)]
        [InlineData(326, 18.667)]
        public void OptotypeSizeUsesCustomPpiWhenSetElseTheDisplays(int? customPpi, double units)
        {
            // With null, the display's 440 ppi applies: 4.3633 / 25.4 = 0.17178 in, × 440 = 75.585
            // px, / 3 = 25.195 units; 326 ppi gives 56.00 px and 18.667 units.
            Settings.Instance.CustomPpi = customPpi;

            Assert.Equal(units, FontCalculator.OptotypeSize(3, 0), 2);
        }

        // At 6 m the 1.0 line is 504 units and 0.9 is 400: wider than 360; 0.8 (318) is the largest offered.
        [Theory]
        [InlineData(3, 1.0, 14)]
        [InlineData(6, 0.8, 12)]
        [InlineData(30, 0.1, 5)]
        public void OnlyLinesThatFitTheScreenAreOfferedLargestFirst(decimal distance, decimal largest, int count)
        {
            // Sizes scale from 25.195 units at 3 m and logMAR 0. At 30 m, logMAR 0 is 252 units,
            // 0.2 is 399 (too wide) and 0.1 is 317, so the five lines from 0.1 to -0.3 remain. At
            // 3 m, all 14 lines from 1.0 down fit.
            var lines = ChartRules.LinesThatFit(distance);

            Assert.Equal(largest, lines[0]);
            Assert.Equal(count, lines.Length);
            // The smallest line is -0.3 at every distance tested, so only the top of the list
            // moves with distance.
            Assert.Equal(-0.3M, lines[^1]);
        }

        // At 3 m a row of 5 needs 9 widths (size <= 40: 0.2 is 39.9), a row of 3 five widths (size <= 72: 0.4 is 63.3).
        [Theory]
        [InlineData(0.2, 5, true)]
        [InlineData(0.3, 5, false)]
        [InlineData(0.4, 3, true)]
        [InlineData(0.5, 3, false)]
        public void RowFitsWithOneOptotypeWidthBetweenOptotypes(decimal logMar, int count, bool fits)
        {
            // The rows that fail are one line larger: 0.3 is 50.3 units, and 9 × 50.3 > 360; 0.5
            // is 79.7 units, and 5 × 79.7 > 360.
            Assert.Equal(fits, FontCalculator.Fits(FontCalculator.OptotypeSize(3, logMar), count));
        }

        /// <summary>
        /// Decimal is 10^-logMAR, the Snellen formats are the distance times 10^logMAR, and MAR is
        /// 10^logMAR. Each is shown as the chart value near it: 20 × 10^0.8 = 126.2 reads 20/125,
        /// and 6 × 10^0.5 = 18.97 reads 6/19.
        /// </summary>
        [Theory]
        [InlineData(0.3, MeasurementUnits.Decimal, "0.5")]
        [InlineData(0.9, MeasurementUnits.Decimal, "0.125")]
        [InlineData(-0.2, MeasurementUnits.Decimal, "1.6")]
        [InlineData(0.3, MeasurementUnits.Snellen20, "20/40")]
        [InlineData(0.8, MeasurementUnits.Snellen20, "20/125")]
        [InlineData(-0.2, MeasurementUnits.Snellen20, "20/12.5")]
        [InlineData(0.3, MeasurementUnits.Snellen6, "6/12")]
        [InlineData(0.5, MeasurementUnits.Snellen6, "6/19")]
        [InlineData(0.1, MeasurementUnits.Snellen6, "6/7.5")]
        [InlineData(0.3, MeasurementUnits.Snellen4, "4/8")]
        [InlineData(0.2, MeasurementUnits.Snellen4, "4/6.3")]
        [InlineData(0.3, MeasurementUnits.LogMar, "0.3")]
        [InlineData(0, MeasurementUnits.LogMar, "0.0")]
        [InlineData(0.3, MeasurementUnits.Mar, "2")]
        [InlineData(-0.2, MeasurementUnits.Mar, "0.63")]
        [InlineData(0.3, MeasurementUnits.Vas, "85")]
        [InlineData(-0.3, MeasurementUnits.Vas, "115")]
        public void ScoreOfALineIsShownInTheResultFormat(decimal logMar, MeasurementUnits unit, string shown)
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

            var score = ChartRules.Score(logMar, unit);

            Assert.Equal(shown, score.ScoreDisplayed);
            // VAS and ChartIndex are checked by formula for every row: 0.3 gives VAS 85 and index
            // (1.0 - 0.3) × 10 = 7, so index 0 is the logMAR 1.0 line and -0.3 is index 13.
            Assert.Equal((int)(100 - 50 * logMar), score.VAS);
            Assert.Equal((int)((1.0M - logMar) * 10), score.ChartIndex);
            // The notation text is picked by the enum's value from this array, so the check holds
            // only while Decimal to MAR have the values 0 to 5 in this order; VAS has its own
            // text.
            Assert.Equal(unit == MeasurementUnits.Vas ? "VAS" : new[] { "Decimal", "Snellen 20/x", "Snellen 6/x", "Snellen 4/x", "LogMAR", "MAR" }[(int)unit], score.Notation);
        }

        /// <summary>
        /// The rows place the edge between the first two bands between logMAR 0.3 and 0.4, which
        /// are decimal 0.5 and 0.4.
        /// </summary>
        [Theory]
        [InlineData(0.0, "Normal or near-normal vision")]
        [InlineData(0.3, "Normal or near-normal vision")]
        [InlineData(0.4, "Mild vision loss")]
        [InlineData(0.5, "Moderate vision loss")]
        public void ScoreDescriptionIsTheBandOfTheLine(decimal logMar, string description)
        {
            Assert.Equal(description, ChartRules.Score(logMar, MeasurementUnits.Decimal).Description);
        }

        // Meters: 1 to 6 m, feet: 4 to 20 ft; index 4 is 3 m or 10 ft; the arm reach is added last to both.
        [Theory]
        [InlineData(true, 0, 8, "3 m", 3.0)]
        [InlineData(false, 0, 8, "10 ft", 3.048)]
        [InlineData(true, 0.6, 9, "3 m", 3.0)]
        [InlineData(false, 0.6, 9, "10 ft", 3.048)]
        public void DistanceListFollowsTheUnitSettingPlusArmReach(bool useMeter, decimal armReach, int count, string fourth, decimal meters)
        {
            Settings.Instance.UseMeter = useMeter;
            Settings.Instance.ArmReachDistance = armReach;
            // Both indexes are set to 4, so whichever one the unit setting uses picks 3 m or 10 ft
            // (10 × 0.3048 = 3.048 m). The arm-reach entry is appended after index 4 and does not
            // move the pick. An arm reach of 0.6 m shows as "2 ft" (1.97 ft).
            Settings.Instance.SelectedDistanceIndex = Settings.Instance.SelectedFootDistanceIndex = 4;

            var vm = new ChartViewModel(false);
            var list = useMeter ? vm.Distances : vm.FootDistances;

            Assert.Equal(useMeter, vm.UseMeter);
            Assert.Equal(count, list.Count);
            Assert.Equal(fourth, list[4]);
            Assert.Equal(meters, vm.Distance);
            Assert.Equal(armReach > 0 ? (useMeter ? "0.6 m" : "2 ft") : (useMeter ? "6 m" : "20 ft"), list[^1]);
        }

        [Fact]
        public void NotifySettingsChangedSavesUnitFormatAndArmReachAndRefreshesTheChart()
        {
            Settings.Instance.UseMeter = true;
            Settings.Instance.ArmReachDistance = 0;
            Settings.Instance.SelectedDistanceIndex = 4;
            Settings.Instance.MeasurementUnit = MeasurementUnits.Decimal;
            var vm = new ChartViewModel(false);
            // Decimal 0.1 is logMAR 1.0, the largest line that fits at 3 m.
            Assert.Equal("0.1", vm.LineNotation);

            // What SettingsViewModel sets without writing Preferences.
            Settings.Instance.UseMeter = false;
            Settings.Instance.MeasurementUnit = MeasurementUnits.Snellen20;
            Settings.Instance.ArmReachDistance = 0.6M;
            vm.NotifySettingsChanged();

            // Each default passed to Preferences.Get differs from the value expected, so these
            // checks pass only if NotifySettingsChanged wrote the keys.
            Assert.False(Preferences.Get("Settings.UseMeter", true));
            Assert.Equal((int)MeasurementUnits.Snellen20, Preferences.Get("Settings.MeasurementUnit", 0));
            Assert.Equal(0.6, Preferences.Get("Settings.ArmReachDistance", 0d));
            Assert.Equal("2 ft", vm.FootDistances[^1]);
            Assert.True(vm.UseFoot);
            // The same logMAR 1.0 line in Snellen 20 reads 20/200 (20 × 10^1.0), which shows the
            // chart was rebuilt for feet and the new format.
            Assert.Equal("20/200", vm.LineNotation);
        }

        [Fact]
        public void SwipesChangeTheLineAndStopAtEitherEnd()
        {
            HostTests.WithApp("Pelridex.VA.Droid", "Pelridex.VA.Droid.dll", (phone, device) =>
            {
                phone.Run("tap Close");
                // A swipe up on the top line leaves it at 0.1; a swipe down moves one line
                // smaller, to 0.125 (logMAR 0.9).
                Assert.Contains("lineNotationLabel: \"0.1\"", phone.Run("swipe up"));
                Assert.Contains("lineNotationLabel: \"0.125\"", phone.Run("swipe down"));
                Assert.Contains("lineNotationLabel: \"0.1\"", phone.Run("swipe up"));
                // Back on index 0, thirteen swipes reach index 13, logMAR -0.3, shown as 2.0
                // (10^0.3 = 1.995); one more swipe down stays there.
                for (var i = 0; i < 13; i++)
                {
                    phone.Run("swipe down");
                }

                Assert.Contains("lineNotationLabel: \"2.0\"", phone.Run("screen"));
                Assert.Contains("lineNotationLabel: \"2.0\"", phone.Run("swipe down"));
            });
        }

        [Fact]
        public void AutoPlayScoresTheSmallestPassedLineAndOpensTheScorePage()
        {
            HostTests.WithApp("Pelridex.VA.Droid", "Pelridex.VA.Droid.dll", (phone, device) =>
            {
                phone.Run("tap Close");
                phone.Run("tap settingsButton");
                phone.Run("pick SelectedIntervalIndex 10 s");
                phone.Run("back");
                // The 10 s interval is set first, and this swipe makes play start on the 0.125
                // line, logMAR 0.9.
                phone.Run("swipe down");
                phone.Run("tap playButton");
                Assert.StartsWith("[AutoPlayHelpPage]", phone.Run("wait 2000"));
                phone.Run("tap Close");

                // 0.125 passes with 4 of 5, 0.16 fails with 1 of 5.
                foreach (var swipe in new[] { "right", "right", "left", "right", "right", "left", "left", "right", "left", "left" })
                {
                    phone.Run("swipe " + swipe);
                }

                var score = phone.Run("wait 2000");
                Assert.StartsWith("[ScorePage]", score);
                // VAS 55 is 100 - 50 × 0.9, the score of the 0.125 line; the device log must show
                // the 800 ms vibration directly followed by the ring.
                Assert.Contains("VASScore: \"55\"", score);
                Assert.Contains("ScoreDisplayed: \"0.125\"", score);
                Assert.Contains("vibrate 800 ms" + Environment.NewLine + "ring", device.ToString());
            });
        }
    }
}
