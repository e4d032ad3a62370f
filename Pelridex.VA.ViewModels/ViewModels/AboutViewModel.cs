/*
 * Supplies the text, links and commands for an About screen, drawing on localized resources, the
 * selected product type in Settings, and device display metrics. The constructor fixes the title,
 * the platform device-info service, the two link commands and the debug flag. Every other property
 * is recomputed on each read, so its value follows the current Settings and display state. The
 * product-dependent properties branch on Settings.Instance.ProductType and fall back to the
 * general app name, all chart names or the generic privacy URL.
 */
using Pelridex.VA.Languages;
using Pelridex.VA.Models;
using Pelridex.VA.Operations;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Input;

namespace Pelridex.VA.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        public AboutViewModel()
        {
            Title = AppResources.AppName;
            deviceInfoSpecial = DependencyService.Get<IDeviceInfoSpecial>();

            // This builds the same URL as HomeUrl, with the current language code.
            OpenWebCommand = new Command(() => Launcher.OpenAsync(new Uri(UrlConstants.GetFullUrl(string.Empty, AppResources.LangCode))));
            // Because the lambda reads PrivacyPolicyUrl only when the command runs, a product type
            // changed after construction still picks the matching policy page.
            OpenPrivacyPolicyCommand = new Command(() => Launcher.OpenAsync(new Uri(PrivacyPolicyUrl)));

            Assembly assembly = Assembly.GetExecutingAssembly();
            // This is set only here, so the flag keeps for the view model's lifetime and controls
            // the suffix added in VersionName.
            IsDebugBuild = assembly.GetCustomAttributes(false).OfType<DebuggableAttribute>().Any(da => da.IsJITTrackingEnabled);
        }

        public ICommand OpenWebCommand { get; }

        public ICommand OpenPrivacyPolicyCommand { get; }


        /// <summary>
        /// Fetched once in the constructor and read only by AppDeviceName.
        /// </summary>
        readonly IDeviceInfoSpecial deviceInfoSpecial;

        public bool IsDebugBuild { get; private set; }

        public string DisplayInfoText
        {
            get
            {
                var display = DeviceDisplayInfo.Instance;
                return $"W: {display.WidthPixels}, H: {display.HeightPixels}, D: {display.Density}, SD: {display.ScaledDensity}, XDPI: {display.Xdpi}, YDPI: {display.Ydpi}, DensityDpi: {display.DensityDpi}";
            }
        }

        public string Resolution
        {
            get
            {
                var display = DeviceDisplayInfo.Instance;
                return $"{display.WidthPixels} x {display.HeightPixels}";
            }
        }

        public string DPI => DeviceDisplayInfo.Instance.DensityDpi.ToString();

        public string PPI
        {
            get
            {
                var display = DeviceDisplayInfo.Instance;
                // Averages the horizontal and vertical densities and formats them without
                // decimals, so 400 and 404 show as "402".
                return ((display.Xdpi + display.Ydpi) / 2).ToString("F0");
            }
        }

        public string Size
        {
            get
            {
                // The physical sizes are in millimetres; dividing by 25.4 converts to inches, so
                // 68.58 mm shows as "2.7 in", and the "0.#" format keeps at most one decimal
                // place.
                if (!Settings.Instance.UseMeter)
                {
                    return $"{FontCalculator.DisplayPhysicalWidth / 25.4m:0.#} in x {FontCalculator.DisplayPhysicalHeight / 25.4m:0.#} in";
                }
                return $"{FontCalculator.DisplayPhysicalWidth:0.#} mm x {FontCalculator.DisplayPhysicalHeight:0.#} mm";
            }
        }

        public string VersionName
        {
            get
            {
                if (IsDebugBuild)
                {
                    return AppInfo.VersionString + " (Debug)";
                }
                else
                {
                    return AppInfo.VersionString;
                }
            }
        }
        public string AppDeviceName
        {
            get
            {
                // iOS shows the model name with its identifier in brackets, Android shows the
                // model name alone, and any other platform gets an empty string.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    return deviceInfoSpecial.Model + " (" + deviceInfoSpecial.ModelIdentifier + ")";
                }else if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    return deviceInfoSpecial.Model;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        public string ProductDescriptionLabel => AppResources.ProductDescription;
        public string DeviceInfoLabel => AppResources.DeviceInformation;
        public string ResolutionLabel => AppResources.Resolution;

        public string SizeLabel => AppResources.Size;

        public string OfficialWebsiteLabel => AppResources.OfficialWebsite;

        public string HomeUrl => UrlConstants.GetFullUrl(string.Empty, AppResources.LangCode);

        public string AppName
        {
            get
            {
                // Each known product type has its own localized name; any other value uses the
                // general app name.
                switch (Settings.Instance.ProductType)
                {
                    case ProductTypes.Snellen:
                        return AppResources.AppName_Snellen;
                    case ProductTypes.E:
                        return AppResources.AppName_E;
                    case ProductTypes.LandoltC:
                        return AppResources.AppName_C;
                    case ProductTypes.Etdrs:
                        return AppResources.AppName_Etdrs;
                    default:
                        return AppResources.AppName;
                }
            }
        }

        public string ProductInfo1
        {
            get
            {
                // The ProductInfo1 template takes one product name; the default case uses the
                // combined list from AllChartNames.
                switch (Settings.Instance.ProductType)
                {
                    case ProductTypes.Snellen:
                        return string.Format(AppResources.ProductInfo1, AppResources.AppName_Snellen);
                    case ProductTypes.E:
                        return string.Format(AppResources.ProductInfo1, AppResources.AppName_E);
                    case ProductTypes.LandoltC:
                        return string.Format(AppResources.ProductInfo1, AppResources.AppName_C);
                    case ProductTypes.Etdrs:
                        return string.Format(AppResources.ProductInfo1, AppResources.AppName_Etdrs);
                    default:
                        return string.Format(AppResources.ProductInfo1, AllChartNames);
                }
            }
        }

        public string ProductInfo2 => AppResources.ProductInfo2;

        public string DeviceLabel => AppResources.Device;

        public string SendMessageToDev => AppResources.SendMessageToDev;

        public string AllChartNames
        {
            get
            {
                // Joins every name except the last with commas, then appends the localized
                // conjunction and the last name, so names A, B and C become "A, B" followed by the
                // conjunction and "C".
                var names = string.Join(", ", StaticConstants.ChartNames, 0, StaticConstants.ChartNames.Length - 1);
                return $"{names} {AppResources.And} {StaticConstants.ChartNames[StaticConstants.ChartNames.Length - 1]}";
            }
        }

        public string PrivacyPolicyLabel => AppResources.PrivacyPolicyLabel;

        public string PrivacyPolicyUrl
        {
            get
            {
                // Computed before the switch because the LandoltC, Etdrs and default cases all
                // share it. Unlike HomeUrl, these links are built without the language code.
                var genericPrivacy = UrlConstants.GetFullUrl(UrlConstants.PrivacyPolicy);
                switch (Settings.Instance.ProductType)
                {
                    // Only Snellen and E have their own policy pages.
                    case ProductTypes.Snellen:
                        return UrlConstants.GetFullUrl(UrlConstants.PrivacyPolicySnellen);
                    case ProductTypes.E:
                        return UrlConstants.GetFullUrl(UrlConstants.PrivacyPolicyE);
                    case ProductTypes.LandoltC:
                        return genericPrivacy;
                    case ProductTypes.Etdrs:
                        return genericPrivacy;
                    default:
                        return genericPrivacy;
                }
            }
        }
    }
}
