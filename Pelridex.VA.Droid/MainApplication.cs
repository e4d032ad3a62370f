using System;

using Android.App;
using Android.Runtime;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;
using Pelridex.VA.Models;

namespace Pelridex.VA.Droid
{
    /// <summary>
    /// The app: builds the MAUI app and registers the Android implementations of the app's interfaces.
    /// </summary>
    [Application]
    public class MainApplication : MauiApplication
    {
        public MainApplication(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership)
        {
        }

        /// <summary>
        /// The current activity: the main activity, which shows the app once the splash hands over.
        /// </summary>
        public static Activity ActivityContext => MainActivity.Instance;

        protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();

        public override void OnCreate()
        {
            DependencyService.Register<IBrightnessService, BrightnessImplementation>();
            DependencyService.Register<IScreenBehavior, ScreenBehavior>();
            DependencyService.Register<IDeviceLog, LogImplementation>();
            DependencyService.Register<ITextToSpeech, TextToSpeechImplementation>();
            DependencyService.Register<IVibration, VibrationImplementation>();
            DependencyService.Register<IAppReview, AppReviewImp>();
            DependencyService.Register<IAppVariant, Pelridex.E.Droid.AppVariantImplementation>();
            DependencyService.Register<IDeviceInfoSpecial, DeviceInfo>();
            base.OnCreate();
        }
    }
}
