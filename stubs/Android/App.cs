// Stand-in for Mono.Android's Android.App and AndroidX AppCompat: the application, activities with the
// lifecycle that Android drives on the UI thread, and the attributes that the manifest is built from.
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public string Icon { get; set; }

        public string Theme { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }

        public bool HardwareAccelerated { get; set; }

        public ScreenOrientation ScreenOrientation { get; set; }

        public bool MainLauncher { get; set; }

        public bool NoHistory { get; set; }
    }

    public class Application : Context
    {
        public Application(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
            Context = this;
        }

        /// <summary>
        /// The running application.
        /// </summary>
        public static Context Context { get; private set; }

        public override Context ApplicationContext => this;

        public virtual void OnCreate()
        {
        }
    }

    public class Activity : Context
    {
        static readonly List<Activity> stack = new();

        /// <summary>
        /// The activities started and not yet destroyed, the top one last.
        /// </summary>
        public static IReadOnlyList<Activity> Stack => stack;

        public Android.Views.Window Window { get; } = new();

        public Android.Content.Res.Resources Resources { get; } = new();

        /// <summary>
        /// Starts an activity as Android does: the top one pauses, the new one is created, started and resumed,
        /// then the old one stops (and is destroyed when it keeps no history).
        /// </summary>
        internal static void Start(Type type)
        {
            var previous = stack.LastOrDefault();
            previous?.OnPause();
            var activity = (Activity)Activator.CreateInstance(type);
            stack.Add(activity);
            activity.OnCreate(null);
            activity.OnStart();
            activity.OnPostCreate(null);
            activity.OnResume();
            if (previous != null)
            {
                previous.OnStop();
                if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                {
                    stack.Remove(previous);
                    previous.OnDestroy();
                }
            }
        }

        /// <summary>
        /// Ends the process: every activity, the top one first, pauses, stops and is destroyed.
        /// </summary>
        internal static void KillAll()
        {
            stack.LastOrDefault()?.OnPause();
            for (int i = stack.Count - 1; i >= 0; i--)
            {
                stack[i].OnStop();
                stack[i].OnDestroy();
            }
            stack.Clear();
        }

        /// <summary>
        /// Finishes the activity; the one below comes back, or the app closes when none is left.
        /// </summary>
        public virtual void Finish()
        {
            bool top = stack.LastOrDefault() == this;
            if (top)
            {
                OnPause();
            }
            OnStop();
            stack.Remove(this);
            OnDestroy();
            if (top && stack.Count > 0)
            {
                var below = stack[^1];
                below.OnRestart();
                below.OnStart();
                below.OnResume();
            }
            else if (stack.Count == 0)
            {
                AndroidHost.Device("app closed");
            }
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState)
        {
            OnCreate(savedInstanceState);
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnPostCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults)
        {
        }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.App.Activity
    {
    }
}
