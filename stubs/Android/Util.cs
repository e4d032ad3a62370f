// Stand-in for Mono.Android's Android.Util: the log (logcat, here standard error) and the display metrics.
using Android.Host;

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg) => Write("D", tag, msg);

        public static int Info(string tag, string msg) => Write("I", tag, msg);

        public static int Warn(string tag, string msg) => Write("W", tag, msg);

        public static int Error(string tag, string msg) => Write("E", tag, msg);

        static int Write(string priority, string tag, string msg)
        {
            Console.Error.WriteLine($"{priority}/{tag}: {msg}");
            return msg.Length;
        }
    }

    /// <summary>
    /// The phone's screen figures.
    /// </summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density => AndroidHost.Screen.Density;

        /// <summary>
        /// Ignores the user's font scale, which Android multiplies into this value.
        /// </summary>
        public float ScaledDensity => AndroidHost.Screen.Density;

        public int WidthPixels => AndroidHost.Screen.WidthPixels;

        public int HeightPixels => AndroidHost.Screen.HeightPixels;

        public float Xdpi => AndroidHost.Screen.Xdpi;

        public float Ydpi => AndroidHost.Screen.Ydpi;

        public int DensityDpi => (int)(AndroidHost.Screen.Density * 160);
    }
}
