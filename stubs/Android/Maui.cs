// Stand-in for MAUI's Android platform layer (MauiApplication, MauiAppCompatActivity): builds the MauiApp,
// creates the window with a handler and its MauiContext, drives the window lifecycle from the activity's,
// and shows alerts, action sheets and prompts on the device's screen, where they wait for an answer.
using System.Xml.Linq;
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
        /// Installs the platform for the app that the manifest beside the assembly names, builds the app and
        /// resolves its IApplication.
        /// </summary>
        public override void OnCreate()
        {
            var folder = Path.GetDirectoryName(GetType().Assembly.Location);
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var manifest = XElement.Load(Path.Combine(folder, "Properties", "AndroidManifest.xml"));
            var label = (string)manifest.Element("application").Attribute(android + "label");
            var name = XElement.Load(Path.Combine(folder, "Resources", "values", "strings.xml")).Elements("string")
                .FirstOrDefault(s => "@string/" + (string)s.Attribute("name") == label)?.Value ?? label;
            AndroidHost.Install((string)manifest.Attribute("package"), name, (string)manifest.Attribute(android + "versionName"));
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
                    await Dialog.Show(a.Title, a.Message, false, a.Accept, a.Cancel).Answer is string answer && answer == a.Accept),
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
            ((Microsoft.Maui.Controls.Application)MauiApplication.Current.Application).ModalPushing += (sender, e) => PhonePageHandler.Show(e.Modal, context);
            window.Handler = PhonePageHandler.Attach(new PhoneWindowHandler(), context);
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
        /// The window's pages handle back first; else the top modal page goes, or the activity finishes.
        /// </summary>
        public override void OnBackPressed()
        {
            var navigation = ((Microsoft.Maui.Controls.Window)window).Navigation;
            if (window.BackButtonClicked())
            {
                return;
            }
            if (navigation.ModalStack.Count > 0)
            {
                _ = navigation.PopModalAsync();
            }
            else
            {
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Shows the window's page: of a Shell, the current content's page is created, as its renderer does.
        /// </summary>
        sealed class PhoneWindowHandler() : ElementHandler<IWindow, object>(Mapper), IWindowHandler
        {
            static readonly PropertyMapper<IWindow, PhoneWindowHandler> Mapper = new()
            {
                [nameof(IWindow.Content)] = (handler, window) =>
                {
                    PhonePageHandler.Show(window.Content as Page, handler.MauiContext);
                    var content = (window.Content as Shell)?.CurrentItem?.CurrentItem?.CurrentItem as IShellContentController;
                    PhonePageHandler.Show(content?.GetOrCreateContent(), handler.MauiContext);
                },
            };

            protected override object CreatePlatformElement() => new();
        }

        /// <summary>
        /// A page on the screen has a handler: MAUI shows its alerts only then.
        /// </summary>
        sealed class PhonePageHandler() : ViewHandler<IView, object>(new PropertyMapper<IView, PhonePageHandler>())
        {
            public static T Attach<T>(T handler, IMauiContext context) where T : IElementHandler
            {
                handler.SetMauiContext(context);
                return handler;
            }

            public static void Show(Page page, IMauiContext context)
            {
                if (page != null && page.Handler == null)
                {
                    page.Handler = Attach(new PhonePageHandler(), context);
                }
            }

            protected override object CreatePlatformView() => new();
        }
    }
}
