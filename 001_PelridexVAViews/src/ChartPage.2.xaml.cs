using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;
using Pelridex.VA.Models;
using Pelridex.VA.ViewModels;
using Microsoft.Maui.Controls.Shapes;

namespace Pelridex.VA.Views;

public sealed partial class ChartPage : ContentPage, IDisposable, IChartPlayer
{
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
                if (popupResult.WasDismissedByTappingOutsideOfPopup)
                    return;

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
