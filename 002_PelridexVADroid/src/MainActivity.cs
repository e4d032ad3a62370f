using System;

using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Util;
using Android.Widget;
using Pelridex.VA.Models;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using DisplayInfo = Pelridex.VA.Models.DisplayInfo;

namespace Pelridex.VA.Droid
{
    [Activity(Label = "@string/app_name", Icon = "@mipmap/ic_launcher", Theme = "@style/MainTheme", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize, HardwareAccelerated = false, ScreenOrientation =global::Android.Content.PM.ScreenOrientation.SensorPortrait)]
    public class MainActivity : FormsAppCompatActivity
    {
        App app;

        public MainActivity()
        {
            AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
        }

        private void AndroidEnvironment_UnhandledExceptionRaiser(object sender, RaiseThrowableEventArgs e)
        {
        }

        internal static MainActivity Instance { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {   
            base.OnCreate(savedInstanceState);
            Rg.Plugins.Popup.Popup.Init(this, savedInstanceState);
            Instance = this;
        }

        public override void OnBackPressed()
        {
            Rg.Plugins.Popup.Popup.SendBackPressed(base.OnBackPressed);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            ObtainPhysicalDpi();
            Forms.Init(this, savedInstanceState);
            this.app = new App();
            base.LoadApplication(app);
            Settings.Instance.LaunchCount++;
            Xamarin.Forms.Application.Current.Properties["Settings.LaunchCount"] = Settings.Instance.LaunchCount;
            base.OnPostCreate(savedInstanceState);
        }

        void ObtainPhysicalDpi()
        {
            Android.Util.DisplayMetrics metrics = Resources.DisplayMetrics;
            DisplayInfo.Instance.Init(Convert.ToDecimal(metrics.Density), Convert.ToDecimal(metrics.ScaledDensity),
                metrics.WidthPixels, metrics.HeightPixels, Convert.ToDecimal(metrics.Xdpi), Convert.ToDecimal(metrics.Ydpi), (int)metrics.DensityDpi);
        }

    }
}
