/*
 * Modal feedback page that hands sending to its view model, then closes itself when no warning
 * comes back or shows the warning in an alert.
 */
using Pelridex.VA.ViewModels;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;

namespace Pelridex.VA.Views;

public partial class FeedbackMessagePage : ContentPage
{
	readonly FeedbackMessageViewModel viewModel;

	public FeedbackMessagePage()
	{
		this.On<Microsoft.Maui.Controls.PlatformConfiguration.iOS>().SetUseSafeArea(true);
		InitializeComponent();

		// BindingContext comes from the XAML loaded by InitializeComponent, so this cast must
		// follow it.
		viewModel = (FeedbackMessageViewModel)BindingContext;
	}

	async void Back_Clicked(object sender, EventArgs e)
	{
		await Navigation.PopModalAsync().ConfigureAwait(true);
	}

	async void Send_Clicked(object sender, EventArgs e)
	{
		var warning = await viewModel.SendAsync().ConfigureAwait(true);
		// A null or empty warning means the send succeeded.
		if(string.IsNullOrEmpty(warning))
		{
			await Navigation.PopModalAsync().ConfigureAwait(true);
		}else
		{
			DisplayAlert(Languages.AppResources.Warning, warning, Languages.AppResources.Close);
		}
	}
}
