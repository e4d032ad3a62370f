/*
 * Shows localized help for each app setting on a modal page, with a link to further online
 * information. The constructor fills the list of setting titles paired with help texts before the
 * page initializes, and the label properties read the localized resources on every access.
 */
using Pelridex.VA.Models;
using Microsoft.Maui.ApplicationModel;

namespace Pelridex.VA.Views;

public partial class SettingsHelpPage : ContentPage
{
	public System.Windows.Input.ICommand MoreInfoCommand
	{
		get
		{
			// A new command is built on each read; it turns the string parameter into a Uri and
			// opens it with the platform launcher.
			return new Command<string>(async (url) =>
			{
				await Launcher.OpenAsync(new Uri(url)).ConfigureAwait(false);
			});
		}
	}

	public string MoreInfoLinkLabel
	{
		get
		{
			return Languages.AppResources.MoreInfoLinkLabel;
		}
	}

	public string MoreInfoUrlSettings
	{
		// Combines the settings path with the current resource language code, so the link follows
		// the UI language.
		get { return UrlConstants.GetFullUrl(UrlConstants.Settings, Languages.AppResources.LangCode); }
	}

	public SettingsHelpPage()
	{
		// Filled before InitializeComponent so that bindings evaluated during initialization
		// already see the list.
		SettingsTexts =
		[
			new(Languages.AppResources.Brightness, Languages.AppResources.BrightnessHelp),
            new(Languages.AppResources.KeepScreenOn, Languages.AppResources.KeepScreenOnHelp),
            new(Languages.AppResources.VoiceHint, Languages.AppResources.VoiceHintHelp),
            new(Languages.AppResources.ResultFormat, Languages.AppResources.NotationHelp),
            new(Languages.AppResources.PlayIntervalLabel, Languages.AppResources.PlayIntervalHelp),
            new(Languages.AppResources.RecordScores, Languages.AppResources.RecordScoresHelp),
            new(Languages.AppResources.MultiOptotype, Languages.AppResources.MultiOptotypeHint),
            new(Languages.AppResources.UnitOfLength, Languages.AppResources.UnitOfLengthHelp),
            new(Languages.AppResources.CustomDistance, Languages.AppResources.CustomDistanceHelp),
            new(Languages.AppResources.ShowOptotypeHeight, Languages.AppResources.OptotypeHeightHelp)
        ];
		InitializeComponent();
	}

	public IEnumerable<KeyValuePair<string, string>> SettingsTexts { get; private set; }

	async void OnClose(object sender, EventArgs e)
	{
		// Closes this modal page without animation.
		await this.Navigation.PopModalAsync(false).ConfigureAwait(true);
	}

	public string MainHelpText { get; private set; }

	public string CloseLabel
	{
		get { return Languages.AppResources.Close; }
	}

	public bool ShowMultiOptotype
	{
		get
		{
			return Settings.Instance.ProductType == ProductTypes.Optotype;
		}
	}
}
