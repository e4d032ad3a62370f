// Stand-in for MAUI's Android platform layer (MauiApplication, MauiAppCompatActivity): builds the MauiApp,
// creates the window with a handler and its MauiContext, drives the window lifecycle from the activity's,
// and shows alerts, action sheets and prompts on the device's screen, where they wait for an answer.
using Android.Host;
using Android.OS;
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Handlers;
using static Android.Host.AndroidHost;

namespace Microsoft.Maui
{
    public abstract class MauiApplication : Android.App.Application, IPlatformApplication
    {
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership)
        {
            Current = this;
            IPlatformApplication.Current = this;
        }

        public static MauiApplication Current { get; private set; }

        public IServiceProvider Services { get; protected set; }

        public IApplication Application { get; protected set; }

        protected abstract MauiApp CreateMauiApp();

        /// <summary>
        /// Installs the platform, builds the app and resolves its IApplication.
        /// </summary>
        public override void OnCreate()
        {
            var app = GetType().Assembly.GetName();
            AndroidHost.Install(app.Name.ToLowerInvariant(), app.Name, app.Version.ToString(2));
            Services = new PlatformServices(CreateMauiApp().Services);
            Application = Services.GetRequiredService<IApplication>();
            base.OnCreate();
        }

        /// <summary>
        /// The app's services, plus the platform's way to show alerts (the keyed services MAUI asks for).
        /// </summary>
        sealed class PlatformServices(IServiceProvider services) : IKeyedServiceProvider
        {
            public object GetService(Type serviceType) => services.GetService(serviceType);

            public object GetKeyedService(Type serviceType, object serviceKey) => serviceKey switch
            {
                "Microsoft.Maui.Controls.DisplayAlert" => (Func<Page, AlertArguments, Task<bool>>)(async (page, a) =>
                    a.Accept != null && await Dialog.Show(a.Title, a.Message, false, a.Accept, a.Cancel).Answer == a.Accept),
                "Microsoft.Maui.Controls.DisplayActionSheet" => (Func<Page, ActionSheetArguments, Task<string>>)((page, a) =>
                    Dialog.Show(a.Title, null, false, a.Buttons.Append(a.Destruction).Append(a.Cancel).ToArray()).Answer),
                "Microsoft.Maui.Controls.DisplayPrompt" => (Func<Page, PromptArguments, Task<string>>)(async (page, a) =>
                {
                    var dialog = Dialog.Show(a.Title, a.Message, true, a.Accept, a.Cancel);
                    dialog.Input = a.InitialValue;
                    return await dialog.Answer == a.Accept ? dialog.Input : null;
                }),
                _ => (services as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey),
            };

            public object GetRequiredKeyedService(Type serviceType, object serviceKey) =>
                GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException("No service for " + serviceType);
        }
    }

    public class MauiAppCompatActivity : Android.Support.V7.App.AppCompatActivity
    {
        Microsoft.Maui.IWindow window;

        /// <summary>
        /// Creates the MAUI window from the app, as MAUI does on a phone.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var context = new MauiContext(MauiApplication.Current.Services);
            window = MauiApplication.Current.Application.CreateWindow(new ActivationState(context));
            var handler = new PhoneWindowHandler();
            handler.SetMauiContext(context);
            window.Handler = handler;
            window.Created();
        }

        protected override void OnResume()
        {
            base.OnResume();
            window.Activated();
        }

        protected override void OnPause()
        {
            window.Deactivated();
            base.OnPause();
        }

        protected override void OnStop()
        {
            window.Stopped();
            base.OnStop();
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            window.Resumed();
        }

        protected override void OnDestroy()
        {
            window.Destroying();
            base.OnDestroy();
        }

        /// <summary>
        /// The window handles back (a modal or pushed page goes); else the activity finishes.
        /// </summary>
        public override void OnBackPressed()
        {
            if (!window.BackButtonClicked())
            {
                base.OnBackPressed();
            }
        }

        sealed class PhoneWindowHandler() : ElementHandler<IWindow, object>(new PropertyMapper<IWindow, PhoneWindowHandler>()), IWindowHandler
        {
            protected override object CreatePlatformElement() => new();
        }
    }
}
