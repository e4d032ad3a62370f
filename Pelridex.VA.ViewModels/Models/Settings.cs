using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using Pelridex.VA.Operations;
using System.Globalization;

namespace Pelridex.VA.Models
{
    /// <summary>
    /// The app settings, each loaded from the Preferences key "Settings.Name".
    /// </summary>
    public class Settings
    {
        static Settings instance;

        public static Settings Instance => instance ??= new Settings();

        /// <summary>
        /// Loads a fresh instance from Preferences.
        /// </summary>
        public static void Load()
        {
            instance = new Settings();
        }

        Settings()
        {
            Advanced = Get(nameof(Advanced), false);
            ArmReachDistance = (decimal)Get(nameof(ArmReachDistance), 0d);
            AutoPlayHintShown = Get(nameof(AutoPlayHintShown), 1);
            BasicHintShown = Get(nameof(BasicHintShown), 1);
            BrightnessFactor = (decimal)Get(nameof(BrightnessFactor), 0.8d);
            CultureName = Get(nameof(CultureName), string.Empty);
            var ppi = Get(nameof(CustomPpi), 0);
            CustomPpi = ppi > 0 ? ppi : null;
            EShort = Get(nameof(EShort), false);
            KeepScreenOn = Get(nameof(KeepScreenOn), true);
            LaunchCount = Get(nameof(LaunchCount), 0);
            MeasurementUnit = (MeasurementUnits)Get(nameof(MeasurementUnit), 0);
            MultiOptotype = Get(nameof(MultiOptotype), false);
            PlayInterval = Get(nameof(PlayInterval), 4);
            RatingDone = Get(nameof(RatingDone), false);
            SelectedChartIndex = Get(nameof(SelectedChartIndex), 0);
            SelectedDistanceIndex = Get(nameof(SelectedDistanceIndex), 4);
            SelectedFootDistanceIndex = Get(nameof(SelectedFootDistanceIndex), 4);
            ShowPhysicalHeight = Get(nameof(ShowPhysicalHeight), false);
            UseAppBrightness = Get(nameof(UseAppBrightness), false);
            UseMeter = Get(nameof(UseMeter), RegionInfo.CurrentRegion.IsMetric);
            VoiceOn = Get(nameof(VoiceOn), false);
        }

        static bool Get(string name, bool defaultValue) => Preferences.Get(nameof(Settings) + "." + name, defaultValue);

        static int Get(string name, int defaultValue) => Preferences.Get(nameof(Settings) + "." + name, defaultValue);

        static double Get(string name, double defaultValue) => Preferences.Get(nameof(Settings) + "." + name, defaultValue);

        static string Get(string name, string defaultValue) => Preferences.Get(nameof(Settings) + "." + name, defaultValue);

        public bool Advanced { get; set; }

        /// <summary>
        /// In meters; 0 when no arm reach distance is set.
        /// </summary>
        public decimal ArmReachDistance { get; set; }

        /// <summary>
        /// 0 when the user chose not to see the auto-play hint again.
        /// </summary>
        public int AutoPlayHintShown { get; set; }

        /// <summary>
        /// 0 when the user chose not to see the startup help again.
        /// </summary>
        public int BasicHintShown { get; set; }

        public decimal BrightnessFactor { get; set; }

        /// <summary>
        /// Empty for the device's language.
        /// </summary>
        public string CultureName { get; set; }

        public int? CustomPpi { get; set; }

        public bool EShort { get; set; }

        public bool HardwareKeyboardConnected { get; set; }

        public bool KeepScreenOn { get; set; }

        public int LaunchCount { get; set; }

        public MeasurementUnits MeasurementUnit { get; set; }

        public bool MultiOptotype { get; set; }

        /// <summary>
        /// Seconds between optotypes in auto-play; 0 for no auto-play.
        /// </summary>
        public int PlayInterval { get; set; }

        /// <summary>
        /// One of ProductTypes, set by the app at start; not persisted.
        /// </summary>
        public int ProductType { get; set; } = ProductTypes.Optotype;

        public bool RatingDone { get; set; }

        public int SelectedChartIndex { get; set; }

        /// <summary>
        /// Index in the chart's meter distance list; 4 is 3 m.
        /// </summary>
        public int SelectedDistanceIndex { get; set; }

        /// <summary>
        /// Index in the chart's foot distance list; 4 is 10 ft.
        /// </summary>
        public int SelectedFootDistanceIndex { get; set; }

        public bool ShowPhysicalHeight { get; set; }

        public bool UseAppBrightness { get; set; }

        public bool UseMeter { get; set; }

        public bool VoiceOn { get; set; }

        public bool IsECurrent => SelectedChartIndex == 1;

        /// <summary>
        /// iOS gives no physical PPI, so the PPI must come from the web or be chosen.
        /// </summary>
        public bool PpiNotYetSupported => DeviceInfo.Platform == DevicePlatform.iOS;

        /// <summary>
        /// Record scores is on and the screen has room for the scores button.
        /// </summary>
        public bool ScoresButtonEnabled => Advanced && !ForSmallScreen;

        public static bool ForSmallScreen => FontCalculator.DisplayPhysicalWidth < 60;

        public static bool ForMediumScreen => !ForSmallScreen && FontCalculator.DisplayPhysicalWidth < 68;
    }
}
