/*
 * Launcher activity shown with the splash theme. NoHistory keeps it off the back stack, so going
 * back does not land on it. Every resume starts the app's main activity from a background task. A
 * subclass changes the target by overriding GetAppMainActivityType.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Util;

namespace Pelridex.VA.Droid
{
    [Activity(Theme = "@style/MyTheme.Splash", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : AppCompatActivity
    {
        static readonly string TAG = "X:" + typeof(SplashActivity).Name;
        public override void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState)
        {
            base.OnCreate(savedInstanceState, persistentState);
            Log.Debug(TAG, "SplashActivity.OnCreate");
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The task is created cold and then started, so the lambda runs on a thread-pool
            // thread, not the UI thread, before the activity is launched.
            Task startupWork = new Task(() => {
                StartActivity(new Intent(Application.Context, GetAppMainActivityType()));
            });
            startupWork.Start();
        }

        /// <summary>
        /// The activity that shows the app; a single-chart app gives its own.
        /// </summary>
        protected virtual Type GetAppMainActivityType() => typeof(MainActivity);

        /// <summary>
        /// Logs, waits 8000 ms without blocking, then starts MainActivity by its fixed type.
        /// </summary>
        async void SimulateStartup()
        {
            Log.Debug(TAG, "Performing some startup work that takes a bit of time.");
            await Task.Delay(8000); // Simulate a bit of startup work.
            Log.Debug(TAG, "Startup work is finished - starting MainActivity.");
            StartActivity(new Intent(Application.Context, typeof(MainActivity)));
        }
    }
}
