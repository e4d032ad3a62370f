// Stand-in for Mono.Android's Android.Views: the activity's window, its flags and its brightness.
using Android.Host;

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 128,
    }

    public class WindowManagerLayoutParams : Java.Lang.Object
    {
        public float ScreenBrightness { get; set; } = -1;

        public WindowManagerFlags Flags { get; set; }

        public int CopyFrom(WindowManagerLayoutParams o)
        {
            ScreenBrightness = o.ScreenBrightness;
            Flags = o.Flags;
            // Always 0 here; Android returns flags of which fields changed.
            return 0;
        }
    }

    public class Window : Java.Lang.Object
    {
        WindowManagerLayoutParams attributes = new();

        public WindowManagerLayoutParams Attributes
        {
            get => attributes;
            set
            {
                if (value.ScreenBrightness != attributes.ScreenBrightness)
                {
                    AndroidHost.Device(value.ScreenBrightness < 0 ? "brightness auto" : $"brightness {value.ScreenBrightness:0.##}");
                }
                // Keeps the given object itself; Android copies its fields into the window's own.
                attributes = value;
            }
        }

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask)
        {
            var layout = new WindowManagerLayoutParams();
            layout.CopyFrom(attributes);
            layout.Flags = (attributes.Flags & ~mask) | (flags & mask);
            if ((layout.Flags & WindowManagerFlags.KeepScreenOn) != (attributes.Flags & WindowManagerFlags.KeepScreenOn))
            {
                AndroidHost.Device((layout.Flags & WindowManagerFlags.KeepScreenOn) != 0 ? "keep screen on" : "screen may turn off");
            }
            attributes = layout;
        }
    }
}
