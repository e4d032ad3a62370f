/*
 * A menu popup that closes with an integer telling its caller which option was picked: 0 for
 * close, 1 settings, 2 scores, 3 about. Its label properties read localized text from
 * AppResources.
 */
using CommunityToolkit.Maui.Views;
using Pelridex.VA.Languages;
using System.Runtime.CompilerServices;

namespace Pelridex.VA.Views;

/// <summary>
/// Menu Popup
/// </summary>
public partial class MenuPage : Popup<int> // <int> is the expected result type from this popup,
{
	public MenuPage()
	{
		InitializeComponent();
	}

	// Close Button
	async void OnClose(object sender, EventArgs e)
	{
		using CancellationTokenSource cts = new(TimeSpan.FromSeconds(60));
		// Only this close passes a token, which cancels after sixty seconds; the other buttons
		// close without one.
		await CloseAsync(0, cts.Token).ConfigureAwait(true);
	}

	async void Settings_Clicked(System.Object sender, System.EventArgs e)
	{
		await CloseAsync(1).ConfigureAwait(true);
	}

	async void Scores_Clicked(System.Object sender, System.EventArgs e)
	{
		await CloseAsync(2).ConfigureAwait(true);
	}

	async void About_Clicked(System.Object sender, System.EventArgs e)
	{
		await CloseAsync(3).ConfigureAwait(true);
	}

        public string SettingsLabel => AppResources.Settings;

        public string AboutLabel => AppResources.About;

        public string HelpLabel => AppResources.Help;

        public string ScoresLabel => AppResources.Scores;

        public string CloseLabel => AppResources.Close;
    }
