/*
 * Shows a modal help page whose bindable properties supply localized labels and layout values,
 * read from the chart view model and the app settings. Closing it reports true to an optional
 * callback and then pops the modal page.
 */
using CommunityToolkit.Maui;
using Pelridex.VA.Languages;
using Pelridex.VA.Models;
using Pelridex.VA.ViewModels;
using System.Windows.Input;

namespace Pelridex.VA.Views;

/// <summary>
/// Covers portrait orientation only
/// </summary>
public partial class MainHelpPage : ContentPage
{
    private readonly ChartViewModel chartViewModel;

    public ICommand MoreInfoCommand => new Command<string>(async (url) => { await Launcher.OpenAsync(new Uri(url)).ConfigureAwait(false); });
    public string MoreInfoLinkLabel => AppResources.MoreInfoLinkLabel;
    public string MoreInfoUrlHome => UrlConstants.GetFullUrl(string.Empty, AppResources.LangCode);

    /// <summary>
    /// The callback is optional; when it is null, closing only pops the page.
    /// </summary>
    public MainHelpPage(ChartViewModel chartViewModel, Action<bool> choiceCallback = null)
    {
        this.chartViewModel = chartViewModel;
        this.ChoiceCallback = choiceCallback;
        // Set before InitializeComponent so the value is already there when the XAML first reads
        // it.
        this.BottomBarHeight = 70d;

        InitializeComponent();

    }

    Action<bool> ChoiceCallback { get; set; }


    async void OnClose(object sender, EventArgs e)
    {
        // The callback runs before the page is removed.
        ChoiceCallback?.Invoke(true);
        await Navigation.PopModalAsync(false).ConfigureAwait(true); // As it's modal, no irk for non-ConfigureAwait(True).
    }

    /// <summary>
    /// Shows Menu only when the scores button is off and Advanced is on; every other case shows
    /// Settings.
    /// </summary>
    public string TopRightFuncName => (!Settings.Instance.ScoresButtonEnabled && Settings.Instance.Advanced) ? AppResources.Menu : AppResources.Settings;

    public bool AllowMirror => this.chartViewModel.AllowMirror;
    public bool ChartPickerVisible => this.chartViewModel.ChartPickerVisible;
    public bool ScoresButtonEnabled => Settings.Instance.ScoresButtonEnabled;
    /// <summary>
    /// With mirroring allowed, scores takes one column; otherwise it spans two.
    /// </summary>
    public int ScoresColumnSpan => AllowMirror ? 1 : 2;
    public string Autoplay => AppResources.Autoplay;
    /// <summary>
    /// When GoodFor1 is false, both next and prior read Shuffle.
    /// </summary>
    public string NextOptotype => chartViewModel.GoodFor1 ? AppResources.NextOptotype : AppResources.Shuffle;
    public string PriorOptotype => chartViewModel.GoodFor1 ? AppResources.PriorOptotype : AppResources.Shuffle;
    public string DecreaseSize => AppResources.DecreaseSize;
    public string IncreaseSize => AppResources.IncreaseSize;
    public string SelectChart => AppResources.SelectChart;
    public string SelectDistance => AppResources.SelectDistance;
    public string ToggleMirror => AppResources.ToggleMirror;
    public string CloseLabel => AppResources.Close;
    public string ScoresLabel => AppResources.Scores;

    public TextAlignment SelectDistanceAlignment => ChartPickerVisible ? TextAlignment.End : TextAlignment.Start;
    /// <summary>
    /// A visible chart picker moves the distance help to row 1, column 1, end-aligned.
    /// </summary>
    public int SelectDistanceRow => ChartPickerVisible ? 1 : 0;

    public int SelectDistanceColumn => ChartPickerVisible ? 1 : 0;
    public double BottomBarHeight { get; private set; }
}
