/*
 * Reports device and app facts to shared code: the OS release string, the app's package version
 * name, a display model name, the runtime platform and the current culture name. Each property
 * reads its value again on every access. ModelIdentifier gives null here. GetDeviceName builds the
 * model name from the Build manufacturer, model and brand fields, avoiding a doubled maker name.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

using Pelridex.VA.Models;

using Java.Lang;

using Device = Microsoft.Maui.Controls.Device;

namespace Pelridex.VA.Droid
{
    public class DeviceInfo : Java.Lang.Object, IDeviceInfoSpecial
    {
        // http://forums.xamarin.com/discussion/5557/get-model-code-einstein-soc-clovertrail-atom-z2560/p1
        public string VersionName => Build.VERSION.Release; // such as 4.4, in order to distinguish this from API version

        // https://docs.microsoft.com/en-hk/dotnet/api/android.content.pm.packageinfo.versionname
        public string AppVersionName => Application.Context.ApplicationContext.PackageManager.GetPackageInfo (Application.Context.ApplicationContext.PackageName, 0).VersionName;

        // http://forums.xamarin.com/discussion/5557/get-model-code-einstein-soc-clovertrail-atom-z2560/p1
        public string Model => GetDeviceName();

        public string ModelIdentifier => null;

        public string OSName => Device.RuntimePlatform; // Similar to Apple's OS

        /// <summary>
        /// The device's language, such as "en-US"; the app's own may differ.
        /// </summary>
        public string LanguageCode => System.Globalization.CultureInfo.CurrentCulture.Name;

        // http://forums.xamarin.com/discussion/5557/get-model-code-einstein-soc-clovertrail-atom-z2560/p1
        static string GetDeviceName()
        {
            string manufacturer = Build.Manufacturer;
            // An empty manufacturer becomes "Unknown" and an empty model "xxx", so the result is
            // never blank.
            if (string.IsNullOrEmpty(manufacturer))
                manufacturer = "Unknown";

            string model = Build.Model;
            if (string.IsNullOrEmpty(model))
                model = "xxx";

            string device = Build.Brand;
            // The comparison is case-sensitive, so brand "samsung" with model "SM-G960F" gives
            // "SAMSUNG SM-G960F", while model "Pixel 7" with brand "Pixel" is returned as is.
            if (model.StartsWith(manufacturer) || model.StartsWith(device))
                return model;

            return (string.IsNullOrEmpty(device) ? manufacturer.ToUpper() : device.ToUpper()) + " " + model;
        }
    }
}
