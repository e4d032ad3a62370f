/*
 * Launcher splash screen for variant E, naming MainActivityE as the main activity type.
 */
using Android.App;
using Android.Content;

namespace Pelridex.VA.Droid
{
    /// <summary>
    /// NoHistory keeps the splash screen off the back stack.
    /// </summary>
    [Activity(Theme = "@style/MyTheme_E.Splash", MainLauncher = true, NoHistory = true)]
    public class SplashActivityE : SplashActivity
    {

        protected override System.Type GetAppMainActivityType()
        {
            return typeof(MainActivityE);
        }
    }
}
