/*
 * Modal page for entering and saving a score. Each time the page appears, the view model is loaded
 * with the score passed in. Saving first looks up stored names that match the typed name except
 * for letter casing. If there is one such name, the user can adopt it. If there are several, input
 * switches to a picker, and saving resumes when the picker loses focus.
 */
using Pelridex.VA.DB;
using Pelridex.VA.Languages;
using Pelridex.VA.Models;
using Pelridex.VA.ViewModels;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;

namespace Pelridex.VA.Views
{
	public partial class ScorePage : ContentPage
	{
		readonly CurrentScore currentScore; // passed in to alow following when resume.
		readonly ScoreViewModel viewModel;
		public ScorePage(CurrentScore currentScore)
		{
				this.On<Microsoft.Maui.Controls.PlatformConfiguration.iOS>().SetUseSafeArea(true);
			InitializeComponent();
			this.currentScore = currentScore;
			// The view model is taken from the binding context set up by the XAML, so this must
			// follow InitializeComponent.
			viewModel = (ScoreViewModel)BindingContext;
		}

		protected override async void OnAppearing()
		{
			await viewModel.Init(currentScore).ConfigureAwait(true);
			base.OnAppearing();
		}

		async void Back_Clicked(object sender, EventArgs e)
		{
			await Navigation.PopModalAsync().ConfigureAwait(true);
		}

		async void Save_Clicked(object sender, EventArgs e)
		{
			var similarNames = await ScoresDb.NameExistsInDifferentCasing(viewModel.Name).ConfigureAwait(true);
			if (similarNames is not null)
			{
				// An exact match means the typed name is already stored, so no prompt is needed.
				if (!similarNames.Exists(d=>d==viewModel.Name))
				{
					if (similarNames.Count == 1)
					{
						if (await this.DisplayAlert(AppResources.Confirm, string.Format(AppResources.ConfirmSameName, similarNames[0], viewModel.Name), AppResources.Yes, AppResources.No).ConfigureAwait(true))
						{
							viewModel.Name = similarNames[0];
						}
					}
					else
					{
						if (await this.DisplayAlert(AppResources.Confirm, string.Format(AppResources.ConfirmSameName, string.Join(", ", similarNames), viewModel.Name), AppResources.Yes, AppResources.No).ConfigureAwait(true))
						{
							viewModel.UsePicker = true;
							// The handler is attached only here and detaches itself, so each
							// picker prompt leads to at most one save.
							NamePicker.Unfocused += NamePicker_Unfocused;
							NamePicker.Focus();
							return; // wait for NamePicker_Unfocused...
						}
					}
				}
			}

			await viewModel.Save().ConfigureAwait(true);
			await Navigation.PopModalAsync().ConfigureAwait(true);
		}

		async void NamePicker_Unfocused(object? sender, FocusEventArgs e)
		{
			NamePicker.Unfocused -= NamePicker_Unfocused;

			// With no selection (index -1) nothing is saved and the page stays open.
			if (NamePicker.SelectedIndex >= 0)
			{
				await viewModel.Save().ConfigureAwait(true);
				await Navigation.PopModalAsync().ConfigureAwait(true);
			}
		}

		void NamePickerButton_Clicked(object sender, EventArgs e)
		{
			viewModel.UsePicker = !viewModel.UsePicker;
			if (viewModel.UsePicker)
			{
				NamePicker.Focus();
			}
		}

		async void Help_Clicked(object sender, EventArgs e)
		{
			if (Navigation.ModalStack.Where(x => x is ScoreHelpPage).Any())
			{
				return; //To avoid click once and create two pages.
			}

			var p = new ScoreHelpPage(AppResources.ScoreHelp, Settings.Instance.Advanced ? AppResources.SecondScoreHelp : AppResources.RecordScoresHint, viewModel.ShowPickerButton);
			await Navigation.PushModalAsync(p, false).ConfigureAwait(true);
		}
	}

}
