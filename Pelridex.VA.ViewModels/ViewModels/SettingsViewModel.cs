/*
 * Backs a settings screen by exposing bindable properties that read from and write to the shared
 * Settings.Instance object, and many setters also persist the new value to MAUI Preferences under
 * a "Settings.<Name>" key. The constructor snapshots several settings so that AnyChangeToRefresh
 * can later report whether any of them changed while the screen was open. Setters that need to
 * tell the user something call PopupCallback, so the view must assign it before binding triggers
 * those setters. Picker indices map onto parallel lists of units, result formats and play
 * intervals. Two static helpers ask a web service for the device's PPI or model info and fall back
 * to a default on request failures.
 */
using Pelridex.Net.Http;
using Pelridex.VA.FeedbackService.Controllers.Client;
using Pelridex.VA.iOS.Client;
using Pelridex.VA.Languages;
using Pelridex.VA.Models;
using Pelridex.VA.Operations;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Pelridex.VA.ViewModels
{
    public class SettingsViewModel : BaseViewModel
    {
        /// <summary>
        /// Order matters: SelectedUnitIndex treats index 0 as meters and index 1 as feet.
        /// </summary>
        static readonly string[] units = { AppResources.Meter, AppResources.Foot };
        static readonly string[] resultFormats = { AppResources.ResultFormat1, AppResources.ResultFormat2, AppResources.ResultFormat3, AppResources.ResultFormat4, AppResources.ResultFormat5, AppResources.ResultFormat6, AppResources.ResultFormat7 };
        /// <summary>
        /// Parallel to playIntervalTexts, so a picker index selects the seconds value at the same
        /// position; for example, index 2 gives 4 seconds.
        /// </summary>
        static readonly List<int> playIntervals = new List<int> { 0, 2, 4, 6, 8, 10 };

        static readonly string[] playIntervalTexts = { AppResources.None, 2 + " " + AppResources.s, 4 + " " + AppResources.s, 6 + " " + AppResources.s, 8 + " " + AppResources.s, 10 + " " + AppResources.s };
        /// <summary>
        /// Values captured at construction; AnyChangeToRefresh compares them with the current
        /// settings.
        /// </summary>
        readonly bool oldUseMeter;
        readonly MeasurementUnits oldMeasurementUnit;
        readonly decimal oldArmReachDistance;
        readonly bool oldAdvanced;
        readonly bool oldMultiOptotype;
        /// <summary>
        /// Resolved once through DependencyService and used by UseAppBrightness and
        /// BrightnessFactor to change screen brightness.
        /// </summary>
        readonly IBrightnessService brightnessService;
        /// <summary>
        /// Arm reach is always stored in meters; this factor converts between feet and meters for
        /// display and input.
        /// </summary>
        const decimal footToMeter = 0.3048M;
        /// <summary>
        /// Bounds in meters that the ArmReachDistance setter clamps parsed input into.
        /// </summary>
        const decimal minArmReach = 0.5M;
        const decimal maxArmReach = 30M;

        public List<int> PPIs { get; private set; } = new List<int>() { 132, 163, 264, 326, 401, 458 };
        /// <summary>
        /// Constructor
        /// </summary>
        public SettingsViewModel()
        {
            Units = new List<string>(units);
            ResultFormats = new List<string>(resultFormats);
            PlayIntervalTexts = new List<string>(playIntervalTexts);
            // Picks "Large" when the physical display width reported by FontCalculator is above
            // 75, otherwise "Medium".
            FontSize = FontCalculator.DisplayPhysicalWidth > 75 ? "Large" : "Medium";

            oldMeasurementUnit = Settings.Instance.MeasurementUnit;
            oldUseMeter = Settings.Instance.UseMeter;
            oldArmReachDistance = Settings.Instance.ArmReachDistance;
            oldAdvanced = Settings.Instance.Advanced;
            oldMultiOptotype = Settings.Instance.MultiOptotype;

            brightnessService = Microsoft.Maui.Controls.DependencyService.Get<IBrightnessService>();
        }

        public List<string> Units { get; private set; }

        /// <summary>
        /// A null PPI is written to Preferences as 0. Only a real change raises the property change
        /// and shows the restart hint; setting the same value just stores it again silently.
        /// </summary>
        public int? SelectedPpi
        {
            get { return Settings.Instance.CustomPpi; }
            set
            {
                if (Settings.Instance.CustomPpi != value)
                {
                    Settings.Instance.CustomPpi = value;
                    Microsoft.Maui.Storage.Preferences.Set("Settings.CustomPpi", value ?? 0);
                    OnPropertyChanged("SelectedPpi");
                    PopupCallback(AppResources.Hint, AppResources.RestartAppNeeded, AppResources.OK);
                }
                else
                {
                    Settings.Instance.CustomPpi = value;
                    Microsoft.Maui.Storage.Preferences.Set("Settings.CustomPpi", value ?? 0);
                }
            }
        }


        /// <summary>
        /// Takes a title, a message and a button text. The setters call it without awaiting, so the
        /// setting is stored while the popup may still be showing; if it is null, those setters
        /// throw.
        /// </summary>
        public Func<string, string, string, System.Threading.Tasks.Task> PopupCallback { get; set; }

        /// <summary>
        /// Switching units only raises the label and hint changes; the distance text is re-rendered
        /// separately through RefreshArmReachDistance.
        /// </summary>
        public int SelectedUnitIndex
        {
            get { return Settings.Instance.UseMeter ? 0 : 1; }
            set
            {
                Settings.Instance.UseMeter = value == 0;
                OnPropertyChanged("ArmReachLabel");
                OnPropertyChanged("ArmReachHint");
            }
        }

        /// <summary>
        /// Forces the entry to reread ArmReachDistance so the stored meters are shown in the newly
        /// chosen unit.
        /// </summary>
        public void RefreshArmReachDistance()
        {
            OnPropertyChanged("ArmReachDistance");
        }

        public bool VoiceOn
        {
            set
            {
                Settings.Instance.VoiceOn = value;
                Microsoft.Maui.Storage.Preferences.Set("Settings.VoiceOn", Settings.Instance.VoiceOn);
            }
            get { return Settings.Instance.VoiceOn; }
        }

        public bool ShowPhysicalHeight
        {
            set
            {
                Settings.Instance.ShowPhysicalHeight = value;
                Microsoft.Maui.Storage.Preferences.Set("Settings.ShowPhysicalHeight", Settings.Instance.ShowPhysicalHeight);
            }
            get { return Settings.Instance.ShowPhysicalHeight; }
        }

        public bool KeepScreenOn
        {
            set
            {
                // The restart hint appears only when the value actually changes, so rebinding the
                // same value stays silent.
                if (Settings.Instance.KeepScreenOn != value)
                    PopupCallback(AppResources.Hint, AppResources.RestartAppNeeded, AppResources.OK);

                Settings.Instance.KeepScreenOn = value;
                Microsoft.Maui.Storage.Preferences.Set("Settings.KeepScreenOn", Settings.Instance.KeepScreenOn);
            }
            get { return Settings.Instance.KeepScreenOn; }
        }

        public bool MultiOptotype
        {
            set
            {
                Settings.Instance.MultiOptotype = value;
                Microsoft.Maui.Storage.Preferences.Set("Settings.MultiOptotype", Settings.Instance.MultiOptotype);
            }
            get { return Settings.Instance.MultiOptotype; }
        }

        public bool Advanced
        {
            set
            {
                // A hint appears only when Advanced goes from off to on; turning it off shows
                // nothing.
                if (Settings.Instance.Advanced != value)
                {
                    if (value)
                        PopupCallback(AppResources.Hint, AppResources.RecordScoresEnabled, AppResources.OK);
                }

                Settings.Instance.Advanced = value;
                Microsoft.Maui.Storage.Preferences.Set("Settings.Advanced", Settings.Instance.Advanced);

                OnPropertyChanged("Advanced");
            }
            get { return Settings.Instance.Advanced; }
        }

        public bool AboutButtonEnabled
        {
            // False only when Advanced is on and the scores button is disabled.
            get { return Settings.Instance.ScoresButtonEnabled || !Settings.Instance.Advanced; }
        }

        public bool EShort
        {
            set
            {
                if (Settings.Instance.EShort != value)
                    PopupCallback(AppResources.Hint, AppResources.RestartAppNeeded, AppResources.OK);

                Settings.Instance.EShort = value;
                Microsoft.Maui.Storage.Preferences.Set("Settings.EShort", Settings.Instance.EShort);
            }
            get { return Settings.Instance.EShort; }
        }

        public bool EShortEnabled
        {
            // EShort can only be toggled while chart index 1 is selected.
            get { return Settings.Instance.SelectedChartIndex == 1; }
        }

        public bool MultiOptotypeEnabled
        {
            get { return Settings.Instance.ProductType == ProductTypes.Optotype; }
        }


        public Microsoft.Maui.Keyboard iOSKeyboardForNumber
        {
            get
            {
                // Returns the Text keyboard on iOS devices whose name starts with "iPhone"
                // (case-insensitive) and Numeric on everything else.
                return Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.iOS && Microsoft.Maui.Devices.DeviceInfo.Name.StartsWith("iPhone", StringComparison.OrdinalIgnoreCase) ? Microsoft.Maui.Keyboard.Text : Microsoft.Maui.Keyboard.Numeric;
            }
        }

        public string ArmReachDistance
        {
            get
            {
                // Converts stored meters to feet when metric is off and keeps at most two
                // decimals; for example, 1.5 m in feet gives 1.5 / 0.3048 = 4.921..., shown as
                // "4.92". A zero value is shown as an empty entry.
                var s = $"{ (Settings.Instance.UseMeter ? Settings.Instance.ArmReachDistance : Settings.Instance.ArmReachDistance / footToMeter):0.##}";
                return s != "0" ? s : "";
            }
            set
            {

                // Empty or unparsable text stores 0 without clamping, which the getter then shows
                // as blank.
                if (string.IsNullOrEmpty(value))
                {
                    Settings.Instance.ArmReachDistance = 0;
                    return;
                }

                // decimal.TryParse uses the current culture, so the decimal separator follows the
                // device locale.
                if (!decimal.TryParse(value, out var d))
                {
                    Settings.Instance.ArmReachDistance = 0;
                    return;
                }

                // Feet are converted to meters before clamping; for example, "1" foot becomes
                // 0.3048 m and is raised to 0.5, and "100" feet becomes 30.48 m and is lowered to
                // 30.
                var tentativeArmReach = Settings.Instance.UseMeter ? d : d * footToMeter;

                Settings.Instance.ArmReachDistance = tentativeArmReach;
                if (tentativeArmReach < minArmReach)
                {
                    Settings.Instance.ArmReachDistance = minArmReach;
                }
                else if (tentativeArmReach > maxArmReach)
                {
                    Settings.Instance.ArmReachDistance = maxArmReach;
                }

            }
        }

        public bool UseAppBrightness
        {
            set
            {
                // Turning it on applies the current BrightnessFactor immediately; turning it off
                // does not restore brightness here but shows the restart hint.
                if (Settings.Instance.UseAppBrightness!=value)
                {
                    if (value)
                        brightnessService.SetBrightness(Convert.ToSingle(BrightnessFactor));
                    else
                        PopupCallback(AppResources.Hint, AppResources.RestartAppNeeded, AppResources.OK);
                }
                Settings.Instance.UseAppBrightness = value;
                Microsoft.Maui.Storage.Preferences.Set("Settings.UseAppBrightness", Settings.Instance.UseAppBrightness);
                OnPropertyChanged("UseAppBrightness");
            }
            get
            {
                return Settings.Instance.UseAppBrightness;
            }
        }

        public decimal BrightnessFactor
        {
            set
            {
                // Values below 0.1 are raised to 0.1; there is no upper limit. The value is stored
                // as a double because Preferences has no decimal overload.
                if (value < 0.1M)
                    value = 0.1M;
                Settings.Instance.BrightnessFactor = value;
                Microsoft.Maui.Storage.Preferences.Set("Settings.BrightnessFactor", (double)value);
                // BrightnessLabel shows the factor as a whole percentage, so 0.8 appears as 80
                // percent.
                OnPropertyChanged("BrightnessLabel");
                if (UseAppBrightness)
                {
                    brightnessService.SetBrightness(Convert.ToSingle(value));
                }
            }
            get
            {
                // The getter also raises a stored value below 0.1 and writes it back, so a zero
                // factor never reaches the brightness service.
                if (Settings.Instance.BrightnessFactor < 0.1M)
                {
                    Settings.Instance.BrightnessFactor = 0.1M;
                }

                return Settings.Instance.BrightnessFactor;
            }
        }


        public List<string> ResultFormats { get; private set; }

        public List<string> PlayIntervalTexts { get; private set; }

        public int SelectedIntervalIndex
        {
            // Returns -1 when the stored interval is not one of the listed values.
            get { return playIntervals.IndexOf(Settings.Instance.PlayInterval); }
            set
            {
                // An index outside 0–5 throws ArgumentOutOfRangeException from the list indexer.
                Settings.Instance.PlayInterval = playIntervals[value];
                Microsoft.Maui.Storage.Preferences.Set("Settings.PlayInterval", Settings.Instance.PlayInterval);
            }
        }

        public int SelectedResultFormatIndex
        {
            // The picker index is the MeasurementUnits enum value cast to int, so the format list
            // order must follow the enum order. The setter only updates Settings.Instance.
            get { return (int)Settings.Instance.MeasurementUnit; }
            set
            {
                Settings.Instance.MeasurementUnit = (MeasurementUnits)value;
            }
        }

        public string FontSize { get; private set; }

        /// <summary>
        /// Only these five settings count; changes to PPI, voice, brightness and the other toggles
        /// do not make this true.
        /// </summary>
        public bool AnyChangeToRefresh
        {
            get
            {
                return oldUseMeter != Settings.Instance.UseMeter
                    || oldArmReachDistance != Settings.Instance.ArmReachDistance
                    || oldMeasurementUnit != Settings.Instance.MeasurementUnit
                    || oldAdvanced != Settings.Instance.Advanced
                    || oldMultiOptotype != Settings.Instance.MultiOptotype;
            }
        }

        public string SettingsLabel { get { return AppResources.Settings; } }

        public string VoiceHintLabel { get { return AppResources.VoiceHint; } }

        public string ResultFormatLabel { get { return AppResources.ResultFormat; } }

        public string UnitOfLengthLabel { get { return AppResources.UnitOfLength; } }

        public string ArmReachLabel { get { return Settings.Instance.UseMeter ? AppResources.ArmReachDistanceMeterLabel : AppResources.ArmReachDistanceFootLabel; } }

        public string ArmReachHint { get { return Settings.Instance.UseMeter ? AppResources.MinArmReachMeter : AppResources.MinArmReachFoot; } }

        public string ShowOptotypeHeightLabel { get { return AppResources.ShowOptotypeHeight; } }

        public string PlayIntervalLabel { get { return AppResources.PlayIntervalLabel; } }

        public string AboutLabel { get { return AppResources.About; } }

        public string HelpLabel { get { return AppResources.Help; } }

        public string DecimalLabel { get { return AppResources.DecimalLabel; } }
        public string SnellenFractionLabel { get { return AppResources.SnellenFraction; } }

        public string CancelLabel { get { return AppResources.Cancel; } }

        public string IntervalSecondLabel { get { return AppResources.IntervalSecond; } }

        public string NoneLabel { get { return AppResources.None; } }

        public string UnitOfAcuityLabel { get { return AppResources.UnitOfAcuity; } }

        public string UnitLabel { get { return AppResources.Unit; } }

        public string SizeLabel { get { return AppResources.Size; } }

        public string ResolutionLabel { get { return AppResources.Resolution; } }

        public string DeviceInfoLabel { get { return AppResources.DeviceInformation; } }

        public string ProductDescriptionLabel { get { return AppResources.ProductDescription; } }

        public string KeepScreenOnLabel { get { return AppResources.KeepScreenOn; } }

        public string BrightnessLabel { get { return $"{AppResources.Brightness} {BrightnessFactor:P0}"; } }

        public string RecordScores { get { return AppResources.RecordScores; } }

        public string MultiOptotypeLabel { get { return AppResources.MultiOptotype; } }

        public string EShortLabel { get { return AppResources.EShortLabel; } }

        public string LanguageLabel { get { return AppResources.Language; } }

        /// <summary>
        /// Asks the web service for the PPI of the model id reported by the platform query. A
        /// WebApiRequestException or HttpRequestException yields 460; any other exception
        /// propagates. Each call creates and disposes its own HttpClient.
        /// </summary>
        public static async Task<decimal> GetApplePpiFromWeb()
        {
            decimal defaultPpi = 460;
            try
            {
                using (var client = new HttpClient
                {
                    BaseAddress = new Uri(UrlConstants.ServiceBaseUrl)
                })
                {
                    var api = new IOSInfo(client, null);
                    var modelName = Microsoft.Maui.Controls.DependencyService.Get<IAppleDeviceInfoQuery>().GetModelId();
                    return await api.GetPpiAsync(modelName).ConfigureAwait(true);
                }
            }
            catch (WebApiRequestException)
            {
                return defaultPpi;
            }
            catch (HttpRequestException)
            {
                return defaultPpi;
            }
        }

        /// <summary>
        /// Same request path as GetApplePpiFromWeb, but returns the full model info and null on the
        /// same two exception types.
        /// </summary>
        public static async Task<ModelInfo> GetAppleModelInfoFromWeb()
        {
            try
            {
                using (var client = new HttpClient
                {
                    BaseAddress = new Uri(UrlConstants.ServiceBaseUrl)
                })
                {
                    var api = new IOSInfo(client, null);
                    var modelName = Microsoft.Maui.Controls.DependencyService.Get<IAppleDeviceInfoQuery>().GetModelId();
                    return await api.GetAsync(modelName).ConfigureAwait(true);
                }
            }
            catch (WebApiRequestException)
            {
                return null;
            }
            catch (HttpRequestException)
            {
                return null;
            }
        }


    }
}
