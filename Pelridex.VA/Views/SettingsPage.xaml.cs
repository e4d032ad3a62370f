/*
 * A settings page that removes table rows based on product and device flags, wires its two
 * pickers, and gives the view model a way to show alerts. When it appears, it may fetch a PPI
 * value from the web if none is stored. It then fills the language picker from the supported
 * culture list and restores the saved choice. A language change is written to both the settings
 * singleton and Preferences, followed by a restart hint. Leaving through the hardware back button
 * or the back action runs the caller's callback only when the view model reports changes that need
 * a refresh.
 */
using Microsoft.Maui.Controls.PlatformConfiguration;
using static Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page;

namespace Pelridex.VA.Views;

public partial class SettingsPage : ContentPage
{
    private readonly System.Globalization.CultureInfo[] cultureInfoList;
    private readonly Pelridex.VA.ViewModels.SettingsViewModel viewModel;
    private readonly Action Callback;

    public SettingsPage(Action callback)
    {
        On<Microsoft.Maui.Controls.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        InitializeComponent();

        // Rows are removed from the first table section, so each removal assumes the cell still
        // sits in that section.
        if (Pelridex.VA.Models.Settings.Instance.ProductType != ProductTypes.Optotype)
        {
            SettingsTableView.Root[0].Remove(MultiOptotypeViewCell);
        }

        if (!Pelridex.VA.Models.Settings.Instance.IsECurrent)
        {
            SettingsTableView.Root[0].Remove(EShortViewCell);
        }

        // The custom PPI row stays only when PpiNotYetSupported is true, the same flag that
        // triggers the web lookup in OnAppearing.
        if (!Pelridex.VA.Models.Settings.Instance.PpiNotYetSupported)
        {
            SettingsTableView.Root[0].Remove(CustomPpiViewCell);
        }

        this.Callback = callback;
        // This runs after InitializeComponent, so the binding context must already be a
        // SettingsViewModel; any other type makes this cast throw.
        this.viewModel = (Pelridex.VA.ViewModels.SettingsViewModel)this.BindingContext;

        // Lets the view model raise alerts through this page's DisplayAlert.
        this.viewModel.PopupCallback = ShowPopup;
        this.armReachEntry.Keyboard = viewModel.iOSKeyboardForNumber;

        unitPicker.SelectedIndexChanged += UnitPicker_SelectedIndexChanged;
        langPicker.SelectedIndexChanged += LangPicker_SelectedIndexChanged;

        cultureInfoList = LangResourcesHelper.GetSupportedCultureInfoList().ToArray();
    }

    private async void LangPicker_SelectedIndexChanged(object? sender, EventArgs e)
    {
        // A null selection is stored as an empty culture name, which OnAppearing later treats as
        // index 0.
        var culture = (sender as Picker)!.SelectedItem as System.Globalization.CultureInfo;
        var oldName = Settings.Instance.CultureName;
        if (culture is null)
        {
            Settings.Instance.CultureName = string.Empty;
            Preferences.Set(nameof(Settings) + "." + nameof(Settings.CultureName), string.Empty);
        }
        else
        {
            Settings.Instance.CultureName = culture.Name;
            Preferences.Set(nameof(Settings) + "." + nameof(Settings.CultureName), culture.Name);
        }

        // The alert appears only on a real change. OnAppearing sets SelectedItem to the saved
        // culture, which raises this event, but the name matches and no alert shows.
        if (oldName != Settings.Instance.CultureName)
        {
            await DisplayAlert(Pelridex.VA.Languages.AppResources.Hint, Pelridex.VA.Languages.AppResources.RestartAppNeeded, Pelridex.VA.Languages.AppResources.OK).ConfigureAwait(true);
        }
    }

    private void UnitPicker_SelectedIndexChanged(object? sender, EventArgs e)
    {
        viewModel.RefreshArmReachDistance();
    }

    protected override bool OnBackButtonPressed()
    {
        // The callback runs before the base class handles the back navigation.
        if (viewModel.AnyChangeToRefresh)
        {
            Callback();
        }

        return base.OnBackButtonPressed();
    }

    protected override async void OnAppearing()
    {
        if (Pelridex.VA.Models.Settings.Instance.PpiNotYetSupported)
        {
            if (!Pelridex.VA.Models.Settings.Instance.CustomPpi.HasValue)
            {
                var ppi = await Pelridex.VA.ViewModels.SettingsViewModel.GetApplePpiFromWeb().ConfigureAwait(true);
                // Only a positive result is used. For example, 458.7 is truncated to 458, which is
                // stored in SelectedPpi and shown in the hint.
                if (ppi > Decimal.Zero)
                {
                    var wholePpi = (int)ppi;

                    viewModel.SelectedPpi = wholePpi;
                    Pelridex.VA.iOS.Client.ModelInfo info = await Pelridex.VA.ViewModels.SettingsViewModel.GetAppleModelInfoFromWeb().ConfigureAwait(true);
                    if (info is not null)
                    {
                        await DisplayAlert(Pelridex.VA.Languages.AppResources.Hint, string.Format(Pelridex.VA.Languages.AppResources.CheckWebPpi, info.Model, wholePpi), Pelridex.VA.Languages.AppResources.OK).ConfigureAwait(true);
                    }
                }
            }
        }

        langPicker.ItemsSource = cultureInfoList;
        langPicker.ItemDisplayBinding = new Binding { Converter = new CultureInfoLangConverter() };
        // A saved name found in the list is selected; a saved name missing from the list falls
        // back to index 1; no saved name selects index 0.
        if (!string.IsNullOrEmpty(Settings.Instance.CultureName))
        {
            var culture = cultureInfoList.SingleOrDefault(d => d?.Name == Settings.Instance.CultureName);
            if (culture is not null)
            {
                langPicker.SelectedItem = culture;
            }
            else
            {
                langPicker.SelectedIndex = 1;
            }
        }
        else
        {
            langPicker.SelectedIndex = 0;
        }

        base.OnAppearing();
    }

    private async void About_Clicked(object? sender, EventArgs e)
    {
        // Stops a second AboutPage from being pushed when one is already on the modal stack.
        if (Navigation.ModalStack.Where(x => x is AboutPage).Any())
        {
            return;
        }

        await Navigation.PushModalAsync(new AboutPage()).ConfigureAwait(true);
    }

    private void ArmReachEntry_Completed(object? sender, EventArgs e)
    {
        // The view model receives the text only when the entry is completed, not on each
        // keystroke.
        viewModel.ArmReachDistance = armReachEntry.Text;
    }

    private async void Back_Clicked(object? sender, EventArgs e)
    {
        if (viewModel.AnyChangeToRefresh)
        {
            Callback();
        }

        await Navigation.PopModalAsync().ConfigureAwait(true);
    }

    private async void Help_Clicked(object? sender, EventArgs e)
    {
        if (Navigation.ModalStack.Where(x => x is SettingsHelpPage).Any())
        {
            return;
        }

        // Pushed without animation, unlike AboutPage, and with the same duplicate guard.
        await Navigation.PushModalAsync(new SettingsHelpPage(), false).ConfigureAwait(true);
    }

    private async Task ShowPopup(string title, string content, string buttonText)
    {
        await DisplayAlert(title, content, buttonText).ConfigureAwait(true);
    }
}
