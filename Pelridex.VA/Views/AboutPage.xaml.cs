/*
 * An About screen shown as a modal page. Back pops it, feedback pushes a feedback page unless one
 * is already open, and taps on the info or version items show alerts. The view model set as the
 * binding context supplies the DPI and PPI values for the device-information alert.
 */
using System.Globalization;

using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;

using Pelridex.VA.Languages;
using Pelridex.VA.Models;
using Pelridex.VA.ViewModels;

namespace Pelridex.VA.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AboutPage : ContentPage
{

    /// <summary>
    /// Read once in the constructor, from the binding context the XAML sets up.
    /// </summary>
    readonly AboutViewModel viewModel;

    public AboutPage()
    {
        // Keeps iOS content inside the safe area, clear of notches and the home indicator.
        this.On<Microsoft.Maui.Controls.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        InitializeComponent();

        viewModel = BindingContext as AboutViewModel;
    }

    async void Back_Clicked(object sender, EventArgs e)
    {
        await Navigation.PopModalAsync().ConfigureAwait(true);
    }

    async void Feedback_Clicked(object sender, EventArgs e)
    {
        // Scans the whole modal stack, so repeated taps cannot stack duplicate feedback pages.
        if (Navigation.ModalStack.Where(x => x is FeedbackMessagePage).Any())
        {//it is enough to only allow single instance,
            return;
        }

        FeedbackMessagePage feedbackMessagePage = new FeedbackMessagePage();
        await Navigation.PushModalAsync(feedbackMessagePage).ConfigureAwait(true);
    }

    async Task ShowPopup(string title, string content, string buttonText)
    {
        await DisplayAlert(title, content, buttonText).ConfigureAwait(true);
    }

    async void InfoTapped(object sender, EventArgs e)
    {
        var infoService = DependencyService.Get<IDeviceInfoSpecial>();
        // Runs before the message is built, so AppResources.LangCode reflects the loaded
        // resources.
        LangResourcesHelper.GetSupportedLangNames(); //get default lang resources loaded
        await ShowPopup(AppResources.DeviceInformation, $"DPI: {viewModel.DPI}; PPI: {viewModel.PPI}; Lang. Code: {infoService.LanguageCode}; UI Lang: {CultureInfo.CurrentUICulture.Name}; Resx Lang loaded: {AppResources.LangCode}", AppResources.Close).ConfigureAwait(true);
    }

    async void VersionTapped(object sender, EventArgs e)
    {
        await ShowPopup("Build", AppInfo.BuildString, AppResources.Close).ConfigureAwait(true);
    }
}
