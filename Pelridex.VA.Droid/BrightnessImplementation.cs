using Android.Views;

using Pelridex.VA.Models;

namespace Pelridex.VA.Droid
{
    public class BrightnessImplementation : IBrightnessService
    {

        /// <summary>
        /// Set the backlight brightness, even if auto-lit has been set.
        /// </summary>
        /// <param name="brightness">A value between 0.0 and 1.0</param>
        public void SetBrightness(float brightness)
        {
            // Requires ActivityContext to be a MainActivity. Otherwise the cast gives null and
            // reading Window throws.
            var activity = MainApplication.ActivityContext as MainActivity;
            var window = activity.Window;

            // value from 0.0 (very dark) to 1.0 (brightest)
            WindowManagerLayoutParams layout = new WindowManagerLayoutParams();
            // Copying the current attributes keeps the window's other settings. Assigning the copy
            // back applies the new brightness only to this window.
            layout.CopyFrom(window.Attributes);
            layout.ScreenBrightness = brightness;
            window.Attributes = layout;
        }
    }
}
