/*
 * Hosts the MAUI app on Android in a portrait-locked activity that handles orientation and
 * screen-size changes itself, so Android does not recreate it for them. Before the MAUI base
 * OnCreate runs, it records the screen metrics in the shared DeviceDisplayInfo, sets the product
 * type on the shared Settings, and increments and stores the launch count. Unhandled-exception
 * handlers are attached when the activity is constructed and detached in OnDestroy.
 */
using System;

using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.OS;
using Android.Util;
using Pelridex.VA.Models;
using Pelridex.VA.Operations;
using Microsoft.Maui;
using Microsoft.Maui.Storage;
using DisplayInfo = Pelridex.VA.Models.DeviceDisplayInfo;

namespace Pelridex.VA.Droid
{
    [Activity(Label = "@string/app_name", Icon = "@mipmap/ic_launcher", Theme = "@style/MainTheme", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize, HardwareAccelerated = false, ScreenOrientation =global::Android.Content.PM.ScreenOrientation.SensorPortrait)]
    public class MainActivity : MauiAppCompatActivity
    {
        public MainActivity()
        {
            // Subscribed per instance, so each new activity adds its own pair of handlers.
            AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
        }

        private void AndroidEnvironment_UnhandledExceptionRaiser(object sender, RaiseThrowableEventArgs e)
        {
        }

        /// <summary>
        /// Holds the most recently created activity; it stays null until the first OnCreate.
        /// </summary>
        internal static MainActivity Instance { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {   
            // These steps come before base.OnCreate so the display data and product type are
            // already set when control passes to MAUI.
            ObtainPhysicalDpi();
            Settings.Instance.ProductType = GetProductType();
            Settings.Instance.LaunchCount++;
            // Writes the new count to Preferences under the key Settings.LaunchCount so it
            // outlasts the process.
            Preferences.Set("Settings.LaunchCount", Settings.Instance.LaunchCount);
            Instance = this;
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// One of ProductTypes; the main app shows every chart.
        /// </summary>
        protected virtual int GetProductType() => ProductTypes.Optotype;

        /// <summary>
        /// Removes the handlers added in the constructor, since the static events would otherwise
        /// keep this destroyed activity reachable.
        /// </summary>
        protected override void OnDestroy()
        {
            AndroidEnvironment.UnhandledExceptionRaiser -= AndroidEnvironment_UnhandledExceptionRaiser;
            AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
        }

        void ObtainPhysicalDpi()
        {
            // Density is DensityDpi divided by 160, so a 420 dpi bucket gives 2.625. The float
            // values are converted to decimal, and DensityDpi is passed as an int.
            Android.Util.DisplayMetrics metrics = Resources.DisplayMetrics;
            DisplayInfo.Instance.Init(Convert.ToDecimal(metrics.Density), Convert.ToDecimal(metrics.ScaledDensity),
                metrics.WidthPixels, metrics.HeightPixels, Convert.ToDecimal(metrics.Xdpi), Convert.ToDecimal(metrics.Ydpi), (int)metrics.DensityDpi);
        }

    }
}
