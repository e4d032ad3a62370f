/*
 * Supplies the E variant of the shared main activity by returning its product type to
 * MainActivityBase.
 */
using Android.App;
using Android.Content.PM;
using Pelridex.VA.Operations;

namespace Pelridex.VA.Droid
{
    /// <summary>
    /// Declaring size and orientation changes lets the activity handle rotation itself instead of
    /// Android recreating it.
    /// </summary>
    [Activity(Label = "@string/app_name_E", Icon = "@mipmap/ic_launcher_e", Theme = "@style/MainTheme", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.SensorPortrait, HardwareAccelerated = false)]
    public class MainActivityE : MainActivityBase
    {
        protected override int GetProductType()
        {
            return ProductTypes.E;
        }
    }
}
