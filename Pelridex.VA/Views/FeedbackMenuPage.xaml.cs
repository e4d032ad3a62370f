/*
 * A popup that offers rating, reminder, never-ask, message and close choices, each handled by its
 * own click method. The rating and launch-count choices write the same value to Settings.Instance
 * and to Preferences under a "Settings."-prefixed key, so the in-memory and stored values agree.
 * Rating goes through FeedbackAgent first; if that fails, the parent page shows a network-problem
 * alert and the popup stays open. The parent page passed to the constructor supplies navigation
 * and alerts.
 */
using CommunityToolkit.Maui.Views;
using Pelridex.VA.Models;
using Pelridex.VA.ViewModels;

namespace Pelridex.VA.Views;

public partial class FeedbackMenuPage : Popup
{
	readonly IDeviceInfoSpecial deviceInfoSpecial;

	/// <summary>
	/// On iOS the constructor asks IAppReview for the version check before InitializeComponent, so
	/// bindings see IOSGreaterThan10Dot3 already set; on other platforms it stays false.
	/// </summary>
	public FeedbackMenuPage(Page parentPage)
	{
		this.parentPage = parentPage;
		this.deviceInfoSpecial = DependencyService.Get<IDeviceInfoSpecial>();
		if (DeviceInfo.Platform == DevicePlatform.iOS)
		{
			var appReview = DependencyService.Get<IAppReview>();
			this.IOSGreaterThan10Dot3 = appReview.iOSGreaterThan10Dot3();
		}

		InitializeComponent();
	}

	public bool IOSGreaterThan10Dot3 { get; private set; }

	private async void OnClose(object sender, EventArgs e)
	{
		await CloseAsync().ConfigureAwait(true);
	}

	private async void ReviewNever_Clicked(object sender, EventArgs e)
	{
		Settings.Instance.LaunchCount = -500;
		Preferences.Set(nameof(Settings) + ".LaunchCount", -500);
		await CloseAsync().ConfigureAwait(true);
	}

	private async void Feedback_Clicked(object sender, EventArgs e)
	{
		// Returns early when a message page is already on the modal stack, so repeated taps push
		// no duplicates; otherwise the popup closes before the page is pushed.
		var feedbackMessagePages = parentPage.Navigation.ModalStack.Where(x => x is FeedbackMessagePage);
		if (feedbackMessagePages.Any())
			return;
		await CloseAsync().ConfigureAwait(true);
		await parentPage.Navigation.PushModalAsync(new FeedbackMessagePage()).ConfigureAwait(true);
	}

	private async void Review_Clicked(object sender, EventArgs e)
	{
		bool okay = await FeedbackAgent.SomeoneDoesRating(DeviceInfo.Current, AppInfo.Current, deviceInfoSpecial).ConfigureAwait(true);
		if (okay)
		{
			Settings.Instance.RatingDone = true;
			Preferences.Set(nameof(Settings) + ".RatingDone", true);
			await CloseAsync().ConfigureAwait(true);
		}
		else
		{
			await parentPage.DisplayAlert(Languages.AppResources.Warning, Languages.AppResources.NetworkProblem,
				Languages.AppResources.Close).ConfigureAwait(true);
		}
	}

	private async void RemindMe_Clicked(object sender, EventArgs e)
	{
		Settings.Instance.LaunchCount = 0;
		Preferences.Set(nameof(Settings) + ".LaunchCount", 0);
		await CloseAsync().ConfigureAwait(true);
	}

	private async void IOSRate_Clicked(object sender, EventArgs e)
	{
		// Unlike Review_Clicked, success here also asks IAppReview for the native rating prompt
		// and leaves the popup open.
		bool okay = await FeedbackAgent.SomeoneDoesIOS103Rating(DeviceInfo.Current, AppInfo.Current, deviceInfoSpecial).ConfigureAwait(true);
		if (okay)
		{
			var appReview = DependencyService.Get<IAppReview>();
			appReview.RequestReview();
			Settings.Instance.RatingDone = true;
			Preferences.Set(nameof(Settings) + ".RatingDone", true);
		}
		else
		{
			await parentPage.DisplayAlert(Languages.AppResources.Warning, Languages.AppResources.NetworkProblem,
				Languages.AppResources.Close).ConfigureAwait(true);
		}
	}

	private async void Close_Clicked(object sender, EventArgs e)
	{
		await CloseAsync().ConfigureAwait(true);
	}

	readonly Page parentPage;

	public string ReviewSuggestion => Languages.AppResources.ReviewSuggestion;
	/// <summary>
	/// Android gets its own button text; every other platform uses the iOS text.
	/// </summary>
	public string ReviewYes => DeviceInfo.Platform == DevicePlatform.Android ? Languages.AppResources.ReviewAndroidYes : Languages.AppResources.ReviewIOSYes;

	public string ReviewRemindMe => Languages.AppResources.ReviewRemindMe;

	public string SendMessageToDev => Languages.AppResources.SendMessageToDev;

	public string CloseLabel => Languages.AppResources.Close;

	public string ReviewNever => Languages.AppResources.ReviewNever;

	public string IOSRate => Languages.AppResources.iOSRate;
}
