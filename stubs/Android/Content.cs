// Stand-in for Mono.Android's Android.Content, Android.Content.PM and Android.Content.Res: the context, intents,
// the package manager and the display metrics of the resources.
using Android.Host;
using Microsoft.Maui.ApplicationModel;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public Context()
        {
        }

        public Context(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public virtual Context ApplicationContext => Android.App.Application.Context;

        public virtual string PackageName => AppInfo.PackageName;

        public virtual PM.PackageManager PackageManager { get; } = new();

        /// <summary>
        /// Starts the intent's activity on the UI thread, as Android does, whatever thread asks.
        /// </summary>
        public virtual void StartActivity(Intent intent) => AndroidHost.Dispatch(() => Android.App.Activity.Start(intent.Component));
    }

    public class Intent : Java.Lang.Object
    {
        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        internal Type Component { get; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024,
    }

    public enum ScreenOrientation
    {
        SensorPortrait = 7,
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; internal init; }
    }

    public class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, int flags) => new() { VersionName = AppInfo.VersionString };
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new();
    }
}
