/*
 * Modal help page that shows two help texts, opens a more-info link in the system launcher and
 * closes itself.
 */
using System.Windows.Input;
using Pelridex.VA.Languages;
using Pelridex.VA.ViewModels;

namespace Pelridex.VA.Views;

public partial class ScoreHelpPage : ContentPage
{

    /// <summary>
    /// The URL comes in as the command parameter, and each read of this property builds a new
    /// command.
    /// </summary>
    public ICommand MoreInfoCommand => new Command<string>(
        async (string url) =>await Launcher.OpenAsync(new Uri(url)).ConfigureAwait(false)
    );

    public string MoreInfoLinkLabel => AppResources.MoreInfoLinkLabel;

    public string MoreInfoUrlAutoPlay => UrlConstants.GetFullUrl(UrlConstants.AutoScoring, AppResources.LangCode);

    public ScoreHelpPage(string mainContent, string second, bool moreThan1Testee)
    {
        // These values are set before InitializeComponent so they are in place when the page's
        // markup loads.
        MainHelpText = mainContent;
        SecondHelpText = second;
        MoreThan1Testee = moreThan1Testee;
        InitializeComponent();
    }

    /// <summary>
    /// Passing false closes the modal without animation.
    /// </summary>
    private async void OnClose(object? sender, EventArgs e) => await Navigation.PopModalAsync(false).ConfigureAwait(true);

    public string MainHelpText { get; private set; }

    public string SecondHelpText { get; private set; }

    public bool MoreThan1Testee { get; private set; }

    public string CloseLabel => AppResources.Close;

}
