/*
 * Loads the settings and applies the saved UI culture before the XAML is built, then hosts
 * AppShell in the window. On start it keeps the screen on if that setting is set, and on sleep it
 * pauses playback on the current page.
 */
using System.Globalization;

namespace Pelridex.VA
{
    public partial class App : Application
    {
        public App()
        {
            // Must run first, because the culture name and later flags are read from
            // Settings.Instance.
            Settings.Load();
            if (!string.IsNullOrEmpty(Settings.Instance.CultureName))
            {
                // Set before any page or view model reads a resource string.
                CultureInfo.CurrentUICulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(Settings.Instance.CultureName);
            }

            InitializeComponent();
        }

        protected override Window CreateWindow(IActivationState activationState)
        {
            return new Window(new AppShell());
        }

        protected override void OnStart()
        {
            if (Settings.Instance.KeepScreenOn)
            {
                DependencyService.Get<IScreenBehavior>().KeepOn();
            }
        }

        protected override void OnSleep()
        {
            (Shell.Current?.CurrentPage as IChartPlayer)?.PausePlay();
        }
    }
}
