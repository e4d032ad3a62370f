/*
 * Runs a letter-identification chart screen. It hands a ChartViewModel callbacks for help pages,
 * the score page, the result blink and alert popups, and sets the letter fonts to match the
 * selected chart. Picker change handlers pass a change to the view model only after the user has
 * focused that picker, so model-driven updates are ignored. OnAppearing runs each time the page
 * reappears, for example after a modal closes. Once-flags and modal-stack checks stop help, menu
 * and feedback pages from opening twice. BlinkResultImage calls share one cancellation source, so
 * a newer blink can cut short an older one.
 */
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;
using Pelridex.VA.Models;
using Pelridex.VA.ViewModels;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Controls.Shapes;
using iOSPage = Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page;
using iOSPicker = Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Picker;
using UpdateMode = Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.UpdateMode;

namespace Pelridex.VA.Views;

/// <summary>
/// Show letters one at a time for user to identify.
/// </summary>
public sealed partial class ChartPage : ContentPage, IDisposable, IChartPlayer
{
    private readonly IBrightnessService brightnessService;
    /// <summary>
    /// Created in the constructor and used by every handler; all callbacks the view model invokes
    /// point back into this page.
    /// </summary>
    private readonly ChartViewModel viewModel = null;

    /// <summary>
    /// Limits the feedback popup to one showing per page instance, however often OnAppearing runs.
    /// </summary>
    bool feedbackMenuOnce;

    bool mainHelpOnStartupOnce;

    /// <summary>
    /// Make sure the picker does not respond to model value update.
    /// </summary>
    private bool userPickChart;

    /// <summary>
    /// Make sure the picker does not respond to model value update.
    /// </summary>
    private bool userPickPredefinedDistance;
    /// <summary>
    /// Make sure the picker does not respond to model value update.
    /// </summary>
    private bool userPickPredefinedFootDistance;

    /// <summary>
    /// True while the menu popup is open, so repeated taps on the settings button do not stack
    /// menus; both the popup's Closed event and the finally block clear it.
    /// </summary>
    bool menuPageShown;

    /// <summary>
    /// Holds the timer for hiding the result image; a new blink cancels it so the image's visible
    /// time restarts from the latest call.
    /// </summary>
    CancellationTokenSource cancellationTokenSource;

    //Ref.: https://forums.xamarin.com/discussion/110993/isvirtual-isphysical-vs-usingvirtualkeyboard
    bool isVirtual;

    /// <summary>
    /// Used for the spacer labels around the three- and five-letter rows; these stay in this font
    /// whatever chart is selected.
    /// </summary>
    public string BasicFontFamily;

    public ChartPage()
    {

        // True only on an emulator or simulator; the focus handlers use it to leave picker focus
        // alone on virtual devices.
        isVirtual = DeviceInfo.Current.DeviceType switch
        {
            DeviceType.Physical => false,
            DeviceType.Virtual => true,
            _ => false
        };

        BasicFontFamily = GetFontFamily("SloanFont");
        iOSPage.SetUseSafeArea(On<Microsoft.Maui.Controls.PlatformConfiguration.iOS>(), true);
        viewModel = new ChartViewModel(false);
        BindingContext = viewModel;
        // Named elements such as mainLabel and the spacer labels exist only after this call, so
        // the font assignments below must follow it.
        InitializeComponent();
        viewModel.AutoPlayHelpCallback = ShowAutoPlayHelpOnAutoPlayStart;
        viewModel.ScorePageCallback = ShowScorePage;

        viewModel.BlinkTempResultCallback = BlinkResultImage;

        SelectedChartIndexChanged(viewModel.SelectedChartIndex);

        leftSpaceOf3.FontFamily = BasicFontFamily;
        rightSpaceOf3.FontFamily = BasicFontFamily;

        leftSpaceOf5.FontFamily = BasicFontFamily;
        rightSpaceOf5.FontFamily = BasicFontFamily;
        left2SpaceOf5.FontFamily = BasicFontFamily;
        right2SpaceOf5.FontFamily = BasicFontFamily;

        // brightnessService is assigned only when app brightness is enabled and stays null
        // otherwise.
        if (Settings.Instance.UseAppBrightness)
        {
            brightnessService = DependencyService.Get<IBrightnessService>();
            brightnessService.SetBrightness(Convert.ToSingle(Settings.Instance.BrightnessFactor));
        }

    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // The try/finally makes sure EndUpdatingUI and the popup callback assignment run even if
        // the picker setup throws.
        viewModel.BeginUpdatingUI();
        try
        {
            // WhenFinished makes the iOS pickers commit a selection once the user finishes
            // choosing, not on every scroll step.
            iOSPicker.SetUpdateMode(chartSelectedPicker.On<Microsoft.Maui.Controls.PlatformConfiguration.iOS>(), UpdateMode.WhenFinished);
            iOSPicker.SetUpdateMode(predefinedDistancesPicker.On<Microsoft.Maui.Controls.PlatformConfiguration.iOS>(), UpdateMode.WhenFinished);

            SelectedChartIndexChanged(viewModel.SelectedChartIndex);

            AdjustChartPickWidth();
        }
        finally
        {
            viewModel.PopupCallback = ShowPopup;
            viewModel.EndUpdatingUI();
        }
        // ShowMainHelpOnStartup returns false when it shows nothing, so the feedback popup is
        // never offered on the same appearance as the startup help.
        if (!await ShowMainHelpOnStartup().ConfigureAwait(true))
        {
            await AskForReview().ConfigureAwait(true);
        }
    }

    async Task AskForReview()
    {
        // Requires more than ten launches: a LaunchCount of 11 qualifies, 10 does not.
        if (!feedbackMenuOnce && !Settings.Instance.RatingDone && Settings.Instance.LaunchCount > 10)
        {
            feedbackMenuOnce = true;
            await this.ShowPopupAsync(new FeedbackMenuPage(this)).ConfigureAwait(true);
        }
    }

    /// <summary>
    /// Reads an OnPlatform&lt;string&gt; resource and converts it to the string for the current
    /// platform.
    /// </summary>
    private static string GetFontFamily(string key) => (string)(Application.Current.Resources[key] as OnPlatform<string>);

    private void SelectedChartIndexChanged(int idx)
    {
        // Chart index 0 uses the Snellen font, 6 the numbers font and 7 the symbols font; indexes
        // 1 to 5 and any other value fall back to the Sloan font.
        var fontFamily = idx switch
        {
            0 => GetFontFamily("SnellenFont"),
            1 => GetFontFamily("SloanFont"),
            2 => GetFontFamily("SloanFont"),
            3 => GetFontFamily("SloanFont"),
            4 => GetFontFamily("SloanFont"),
            5 => GetFontFamily("SloanFont"),
            6 => GetFontFamily("NumsFont"),//ETDRS numbers
            7 => GetFontFamily("SymbolsFont"),//Golovin
            _ => GetFontFamily("SloanFont")
        };

        // The chained assignment gives the single, three-letter and five-letter labels the same
        // font.
        mainLabel.FontFamily = midLabelOf5.FontFamily = midLabelOf3.FontFamily = leftLabelOf3.FontFamily = rightLabelOf3.FontFamily = leftLabelOf5.FontFamily = rightLabelOf5.FontFamily = fontFamily;
        left2LabelOf5.FontFamily = right2LabelOf5.FontFamily = fontFamily;
    }

    async void Help_Clicked(object sender, EventArgs e)
    {
        // While autoplay is running or paused, the help button shows autoplay help instead of the
        // main help.
        if (viewModel.IsPlaying || viewModel.Paused)
        {
            await ShowAutoPlayHelp().ConfigureAwait(true);
        }
        else
        {
            await ShowMainHelp().ConfigureAwait(true);
        }
    }

    private async Task ShowMainHelp()
    {
        // If a MainHelpPage is already on the modal stack, the method returns so repeated taps do
        // not push a second copy.
        if (Navigation.ModalStack
                    .Where(x => x is MainHelpPage)
                    .Any())
            return;

        MainHelpPage page = new(viewModel);
        await Navigation.PushModalAsync(page, false).ConfigureAwait(true);

    }

    private async void Scores_Clicked(object sender, EventArgs e)
    {
        if (Navigation.ModalStack
                    .Where(x => x is ScoresPage)
                    .Any())
            return;

        await Navigation.PushModalAsync(new ScoresPage()).ConfigureAwait(true);

    }

    private async Task<bool> ShowMainHelpOnStartup()
    {
        // A value of 0 means the user chose not to see the hint again. Shown at most once per page
        // instance, as OnAppearing runs again whenever a modal page closes. The method returns
        // false when nothing is shown.
        if (mainHelpOnStartupOnce || Settings.Instance.BasicHintShown == 0)
            return false;

        mainHelpOnStartupOnce = true;

        // Waits 900 ms so the page can finish appearing before the modal help opens.
        await Task.Delay(900).ConfigureAwait(true);

        // Clears both play flags so the chart is idle while the help page is open.
        viewModel.Paused = false;
        viewModel.IsPlaying = false;
        MainHelpPage page = new(viewModel,
            r =>
                {
                    // r is true when the user opts out; storing 0 under the key
                    // "Settings.BasicHintShown" makes the opt-out last across app restarts.
                    if (r)
                    {
                        Settings.Instance.BasicHintShown = 0;
                        Preferences.Set($"{nameof(Settings)}.{nameof(Settings.BasicHintShown)}", Settings.Instance.BasicHintShown);
                    }
                });
        await Navigation.PushModalAsync(page, false).ConfigureAwait(true);
        return true;
    }

    private async Task ShowAutoPlayHelp()
    {
        if (Navigation.ModalStack
            .Where(x => x is AutoPlayHelpPage)
            .Any())
            return;

        AutoPlayHelpPage page = new(viewModel.AutoPlayHelpText);
        await Navigation.PushModalAsync(page, false).ConfigureAwait(true);

    }

    private async Task ShowAutoPlayHelpOnAutoPlayStart()
    {
        // The same 0-means-opted-out convention as the main hint. There is no per-instance flag,
        // so this help shows at every autoplay start until the user opts out.
        if (Settings.Instance.AutoPlayHintShown == 0)
            return;

        await Task.Delay(800).ConfigureAwait(true);

        AutoPlayHelpPage page = new(viewModel.AutoPlayHelpText,
            r =>
        {
            if (r)
            {
                Settings.Instance.AutoPlayHintShown = 0;
                Preferences.Set($"{nameof(Settings)}.{nameof(Settings.AutoPlayHintShown)}", Settings.Instance.AutoPlayHintShown);
            }
        });
        await Navigation.PushModalAsync(page, false).ConfigureAwait(true);

    }

#region IDisposable Support
    private bool disposed = false;

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Repeated calls do nothing once disposed is set; only the view model and any pending blink
    /// timer source are released.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                viewModel?.Dispose();
                cancellationTokenSource?.Dispose();
            }

            disposed = true;
        }
    }
#endregion
    private void AdjustChartPickWidth()
    {
        // Chart index 2 gets the wider picker (160 or 172); every other index from 0 to 7 gets 130
        // or 152. The smaller value applies on small or medium screens. Any index outside 0 to 7,
        // including -1 when nothing is selected, throws.
        switch (chartSelectedPicker.SelectedIndex)
        {
            case 0:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
                chartSelectedPicker.WidthRequest = Settings.ForSmallScreen || Settings.ForMediumScreen ? 130 : 152;
                break;
            case 1:
                chartSelectedPicker.WidthRequest = Settings.ForSmallScreen || Settings.ForMediumScreen ? 130 : 152;
                break;
            case 2:
                chartSelectedPicker.WidthRequest = Settings.ForSmallScreen || Settings.ForMediumScreen ? 160 : 172;
                break;
            default:
                throw new ArgumentException("You are crazy");
        }
    }

    private void ChartSelectedPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Ignores changes until the picker has been focused by the user. This flag is not reset
        // afterwards, unlike the two distance flags.
        if (!userPickChart)
            return;

        AdjustChartPickWidth();
        // The UI is refreshed first, then the fonts are reapplied from the view model's chart
        // index, not from the picker's.
        viewModel.UpdateUI();
        SelectedChartIndexChanged(viewModel.SelectedChartIndex);
    }


    private void PredefinedDistancesPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (!userPickPredefinedDistance)
            return;

        viewModel.UpdateUI();
        // Resetting the flag means the next model-driven change is ignored until the picker is
        // focused again.
        userPickPredefinedDistance = false;
    }
    private void PredefinedFootDistancesPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (!userPickPredefinedFootDistance)
            return;

        viewModel.UpdateUI();
        userPickPredefinedFootDistance = false;
    }

    private void ChartSelectedPicker_Focused(object sender, FocusEventArgs e)
    {
        userPickChart = true;
        // On a physical Android device with a hardware keyboard, focus is dropped straight away,
        // but the user-pick flag stays set.
        if (DeviceInfo.Platform == DevicePlatform.Android && Settings.Instance.HardwareKeyboardConnected && !isVirtual)
        {
            chartSelectedPicker.Unfocus();
        }
    }

    private void PredefinedFootdistancesPicker_Focused(object sender, FocusEventArgs e)
    {
        userPickPredefinedFootDistance = true;
        if (DeviceInfo.Platform == DevicePlatform.Android && Settings.Instance.HardwareKeyboardConnected && !isVirtual)
        {
            predefinedFootDistancesPicker.Unfocus();
        }
    }

    private void PredefinedDistancesPicker_Focused(object sender, FocusEventArgs e)
    {
        userPickPredefinedDistance = true;
        if (DeviceInfo.Platform == DevicePlatform.Android && Settings.Instance.HardwareKeyboardConnected && !isVirtual)
        {
            predefinedDistancesPicker.Unfocus();
        }
    }

    /// <summary>
    /// Part of IChartPlayer; it does nothing unless autoplay is running.
    /// </summary>
    public void PausePlay()
    {
        if (viewModel.IsPlaying)
        {
            viewModel.PausePlay();
        }
    }

    private async void PanGestureRecognizer_PanUpdated(object sender, PanUpdatedEventArgs e)
    {
        // Nothing follows the await, so resuming off the UI thread does not matter here.
        await viewModel.HandlePan(e).ConfigureAwait(false);
    }

    private async Task ShowPopup(string title, string content, string buttonText)
    {
        await DisplayAlert(title, content, buttonText).ConfigureAwait(true);
    }

    private async Task ShowScorePage(CurrentScore currentScore)
    {
        if (Navigation.ModalStack
                    .Where(x => x is ScorePage)
                    .Any())
            return;

        await Navigation.PushModalAsync(new ScorePage(currentScore)).ConfigureAwait(true);
    }

    /// <summary>
    /// The image shows for 800 ms. If it is already visible, the earlier call's delay is cancelled;
    /// that call ends in the catch block without hiding the image. The image then hides 800 ms
    /// after the newest call.
    /// </summary>
    private async Task BlinkResultImage()
    {
        try
        {
            if (resultImage.IsVisible)
            {
                if (cancellationTokenSource != null)
                {
                    await cancellationTokenSource.CancelAsync().ConfigureAwait(true);
                }
            }
            else
            {
                resultImage.IsVisible = true;
            }

            cancellationTokenSource = new CancellationTokenSource();
            await Task.Delay(800, cancellationTokenSource.Token).ConfigureAwait(true);
            resultImage.IsVisible = false;
        }
        catch (TaskCanceledException)
        {
            cancellationTokenSource.Dispose();
            cancellationTokenSource = null;
        }
    }



    /// <summary>
    /// When the scores button is enabled or advanced mode is off, this button opens settings
    /// directly; otherwise it opens a menu popup.
    /// </summary>
    private async void FloatingSettingsButtonClicked(object? sender, EventArgs e)
    {
        if (Settings.Instance.ScoresButtonEnabled || !Settings.Instance.Advanced)
        {
            if (Navigation.ModalStack.Where(x => x is SettingsPage).Any())
            {
                return;
            }

            await Navigation.PushModalAsync(new SettingsPage(viewModel.NotifySettingsChanged)).ConfigureAwait(true);
        }
        else if (!menuPageShown)
        {
            try
            {
                menuPageShown = true;
                var menu = new MenuPage();
                menu.Closed += (a, b) => menuPageShown = false;

                var popupResult = await this.ShowPopupAsync<int>(menu).ConfigureAwait(true);
                // Tapping outside the popup closes it with no action.
                if (popupResult.WasDismissedByTappingOutsideOfPopup)
                    return;

                // Menu results: 0 does nothing, 1 opens settings, 2 opens scores and 3 opens
                // about.
                switch (popupResult.Result)
                {
                    case 0:
                        break;
                    case 1:
                        await Navigation.PushModalAsync(new SettingsPage(viewModel.NotifySettingsChanged)).ConfigureAwait(true);
                        break;
                    case 2:
                        await Navigation.PushModalAsync(new ScoresPage()).ConfigureAwait(true);
                        break;
                    case 3:
                        await Navigation.PushModalAsync(new AboutPage()).ConfigureAwait(true);
                        break;
                    default:
                        // Any other result shows an error alert.
                        await DisplayAlert("Error", "Developer fix this.", "Close").ConfigureAwait(false);
                        break;
                }
            }
            finally
            {
                menuPageShown = false;
            }
        }
    }

}
