using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

using Pelridex.VA.Models;

namespace Pelridex.VA.Droid
{
    /// <summary>
    /// Manages the screen behavior.
    /// </summary>
    public class ScreenBehavior : IScreenBehavior
    {
        /// <summary>
        /// Keeps the screen always on.
        /// </summary>
        public void KeepOn()
        {
            // Requires ActivityContext to be a MainActivity. The flag lasts only while this window
            // is shown and needs no wake-lock permission.
            var activity = MainApplication.ActivityContext as MainActivity;
            var window = activity.Window;
            window.SetFlags(WindowManagerFlags.KeepScreenOn, WindowManagerFlags.KeepScreenOn);
        }
    }

}
