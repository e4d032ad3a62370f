/*
 * Help page for scores, shown modally, that exposes localized labels, a link-opening command and
 * screen-dependent layout sizes as read-only properties. Closing raises BeingClosed, then pops the
 * modal page.
 */
using System.Windows.Input;
using Pelridex.VA.Languages;

namespace Pelridex.VA.Views;

public partial class ScoresHelpPage : ContentPage
{

    public ICommand MoreInfoCommand
    {
        get
        {
            // Each read builds a new command. The parameter must be an absolute URL string, or the
            // Uri constructor throws.
            return new Command<string>(async (url) => await Launcher.OpenAsync(new Uri(url)).ConfigureAwait(false));
        }
    }


    public string MoreInfoLinkLabel => AppResources.MoreInfoLinkLabel;
    public string MoreInfoUrlAutoPlay => UrlConstants.GetFullUrl(UrlConstants.AutoScoring, AppResources.LangCode);

    public ScoresHelpPage()
    {
        InitializeComponent();
    }

    public event EventHandler BeingClosed;

    private async void OnClose(object sender, System.EventArgs e)
    {
        // Subscribers are notified before the page is popped.
        if (BeingClosed != null)
            BeingClosed(this, e);
        await this.Navigation.PopModalAsync(false).ConfigureAwait(true);
    }

    public string CloseLabel => AppResources.Close;

    public string LeftLabel => AppResources.Left;

    public string RightLabel => AppResources.Right;

    public string ClearScoresLabel => AppResources.ClearScores;

    public string ShareAllScoresLabel => AppResources.ExportAndShare;

    public string ShareRecordOnPressLabel => AppResources.ShareRecordOnPress;

    public double NamePickerWidth => Pelridex.VA.Models.Settings.ForSmallScreen ? 200 : 260;

    /// <summary>
    /// Follows the picker width: 200 on small screens gives 20, otherwise 260 gives 80.
    /// </summary>
    public double LeftMarginForButtonArrow => NamePickerWidth - 180.0;

    public double Row1Height => (DeviceInfo.Platform == DevicePlatform.iOS ? 62 : 70);
}
