// Stand-in for Mono.Android's Android.OS: the build figures of the phone, bundles and the vibrator.
using Android.Host;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        UpsideDownCake = 34,
    }

    public static class Build
    {
        public static string Manufacturer => "Generic";

        public static string Model => "Phone 8";

        public static string Brand => "generic";

        public static class VERSION
        {
            public static string Release => "14";

            public static BuildVersionCodes SdkInt => BuildVersionCodes.UpsideDownCake;
        }
    }

    public class Bundle
    {
    }

    public class PersistableBundle
    {
    }

    public class VibrationEffect
    {
        public const int DefaultAmplitude = -1;

        internal long Milliseconds { get; private init; }

        internal int Amplitude { get; private init; }

        /// <summary>
        /// Amplitude goes unchecked here; Android throws unless it is DefaultAmplitude or 1 to 255.
        /// </summary>
        public static VibrationEffect CreateOneShot(long milliseconds, int amplitude) =>
            milliseconds > 0 ? new VibrationEffect { Milliseconds = milliseconds, Amplitude = amplitude } : throw new ArgumentException("Timings must all be positive");
    }

    public class Vibrator : Java.Lang.Object
    {
        public static Vibrator FromContext(Android.Content.Context context) => new();

        /// <summary>
        /// Always true here, unlike Android, which checks the hardware.
        /// </summary>
        public bool HasVibrator => true;

        /// <summary>
        /// A strength other than the device's default is shown on the line.
        /// </summary>
        public void Vibrate(VibrationEffect effect) => AndroidHost.Device($"vibrate {effect.Milliseconds} ms"
            + (effect.Amplitude == VibrationEffect.DefaultAmplitude ? string.Empty : $" at amplitude {effect.Amplitude} of 255"));

        public void Vibrate(long milliseconds) => AndroidHost.Device($"vibrate {milliseconds} ms");
    }
}
