/*
 * Shows a modal auto play help page that holds the given help text and localized labels as
 * read-only properties, and reports its closing through an optional callback.
 */
using Pelridex.VA.Languages;
using Pelridex.VA.Operations;
using Microsoft.Maui.Controls;
using System.Windows.Input;

namespace Pelridex.VA.Views;

public partial class AutoPlayHelpPage : ContentPage
{
    public AutoPlayHelpPage(string mainContent, Action<bool> choiceCallback = null)
    {
        // These are set before InitializeComponent and raise no change notice, so they already
        // hold their values when the page's markup loads.
        MainHelpText = mainContent;
        ChoiceCallback = choiceCallback;
        BottomBarHeight = 70;
        // True only when multi-optotype is enabled and the product type is Optotype.
        MultiOptotype = Models.Settings.Instance.MultiOptotype && Models.Settings.Instance.ProductType == ProductTypes.Optotype;
        InitializeComponent();
    }

    Action<bool> ChoiceCallback { get; set; }

    async void OnClose(object? sender, EventArgs e)
    {
        // Closing always reports true, and a null callback is skipped.
        ChoiceCallback?.Invoke(true);
        await Navigation.PopModalAsync(false).ConfigureAwait(true);
    }

    /// <summary>
    /// Each read builds a new command, and new Uri throws for a null or malformed url.
    /// </summary>
    public ICommand MoreInfoCommand => new Command<string>(async (url) =>
    {
        await Launcher.OpenAsync(new Uri(url)).ConfigureAwait(false);
    });

    public string MoreInfoLinkLabel => AppResources.MoreInfoLinkLabel;

    public string MoreInfoUrlAutoPlay => UrlConstants.GetFullUrl(UrlConstants.AutoScoring, AppResources.LangCode);

    public bool MultiOptotype { get; private set; }

    public string MainHelpText { get; private set; }

    public string DuringPause => AppResources.DuringPause;
    public string PauseReplay => AppResources.PauseReplay;

    public string Stop => AppResources.Stop;

    public string CloseLabel => AppResources.Close;

    public string StareMiddle => AppResources.StareMiddle;

    public double BottomBarHeight { get; private set; }

}
