// Stand-in for CommunityToolkit.Maui (the registry doesn't serve it): a popup shows as a page
// pushed modally, closed by CloseAsync or dismissed by the back button.
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Behaviors")]

namespace CommunityToolkit.Maui.Views
{
    public interface IPopupResult
    {
        bool WasDismissedByTappingOutsideOfPopup { get; }
    }

    public interface IPopupResult<T> : IPopupResult
    {
        T Result { get; }
    }

    public class Popup : ContentView
    {
        internal TaskCompletionSource<(object Result, bool Dismissed)> Completion { get; } = new();

        public event EventHandler Closed;

        /// <summary>
        /// The token is ignored here.
        /// </summary>
        public Task CloseAsync(CancellationToken token = default) => Close(null, false);

        internal async Task Close(object result, bool dismissed)
        {
            if (Parent is Page page && page.Navigation.ModalStack.LastOrDefault() == page)
            {
                await page.Navigation.PopModalAsync(false);
            }

            Closed?.Invoke(this, EventArgs.Empty);
            Completion.TrySetResult((result, dismissed));
        }
    }

    public class Popup<T> : Popup
    {
        public Task CloseAsync(T result, CancellationToken token = default) => Close(result, false);
    }

    /// <summary>
    /// The page that holds a popup while it shows.
    /// </summary>
    sealed class PopupPage : ContentPage
    {
        readonly Popup popup;

        public PopupPage(Popup popup)
        {
            this.popup = popup;
            BackgroundColor = Colors.Transparent;
            Content = popup;
        }

        protected override bool OnBackButtonPressed()
        {
            _ = popup.Close(null, true);
            return true;
        }
    }

    sealed class PopupResult<T>(T result, bool dismissed) : IPopupResult<T>
    {
        public T Result => result;

        public bool WasDismissedByTappingOutsideOfPopup => dismissed;
    }
}

namespace CommunityToolkit.Maui.Extensions
{
    using CommunityToolkit.Maui.Views;

    public static class PopupExtensions
    {
        public static async Task<IPopupResult> ShowPopupAsync(this Page page, Popup popup) => await page.ShowPopupAsync<object>(popup);

        public static async Task<IPopupResult<T>> ShowPopupAsync<T>(this Page page, Popup popup)
        {
            await page.Navigation.PushModalAsync(new PopupPage(popup), false);
            var (result, dismissed) = await popup.Completion.Task;
            return new PopupResult<T>(result is T t ? t : default, dismissed);
        }
    }
}

namespace CommunityToolkit.Maui.Behaviors
{
    /// <summary>
    /// Tints an image's icon; the stand-in keeps the colour only.
    /// </summary>
    public class IconTintColorBehavior : Behavior<View>
    {
        public static readonly BindableProperty TintColorProperty = BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(IconTintColorBehavior));

        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }
    }
}

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        /// <summary>
        /// Registers nothing here; the toolkit's method sets up its handlers and services.
        /// </summary>
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
    }
}
