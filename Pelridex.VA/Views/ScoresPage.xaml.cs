/*
 * Code-behind for a modal page that lists stored scores by name and lets the user pick a name,
 * remove that name's scores, share or export them, and open a help page. Each handler forwards to
 * the ScoresViewModel taken from the XAML binding context, which holds the name list, the selected
 * name and the scores shown. The page itself only adds confirmations, alerts and error reporting.
 * OnAppearing runs Init, which fills Names before the handlers below read it. Awaits use
 * ConfigureAwait(true) so the alerts that follow run back on the UI context.
 */
using Pelridex.VA.Languages;
using Pelridex.VA.Models;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;

namespace Pelridex.VA.Views
{
    public partial class ScoresPage : ContentPage
    {
        /// <summary>
        /// Cast from BindingContext once in the constructor, so the XAML must set a ScoresViewModel
        /// as the page's binding context or the cast throws.
        /// </summary>
        readonly Pelridex.VA.ViewModels.ScoresViewModel viewModel;
        /// <summary>
        /// Stops Help_Clicked from starting a second push while the help page is still being
        /// pushed.
        /// </summary>
        bool helpPageShown;

        public ScoresPage()
        {
            // Keeps the page content inside the iOS safe area, clear of the notch and home
            // indicator.
            On<Microsoft.Maui.Controls.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            InitializeComponent();
            // InitializeComponent must run first, because it creates the binding context declared
            // in XAML.
            viewModel = (ViewModels.ScoresViewModel)BindingContext;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Init runs on every appearance, including the return from the help page, so the name
            // list is reloaded before the empty check.
            await viewModel.Init().ConfigureAwait(true);
            if (viewModel.Names.Count == 0)
            {
                await DisplayAlert(AppResources.Hint, AppResources.NoScoreYet, AppResources.OK).ConfigureAwait(true);
            }
        }

        async void Back_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync().ConfigureAwait(true);
        }

        async void NamePicker_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            await viewModel.LoadScores().ConfigureAwait(true);
        }

        async void Remove_Clicked(object sender, System.EventArgs e)
        {
            if (viewModel.Names.Count > 0)
            {
                // A null or empty current name is shown as the Anonymous text in the confirmation
                // prompt.
                var s = string.Format(AppResources.ConfirmRemoveScores, string.IsNullOrEmpty(viewModel.Name) ? AppResources.Anonymous : viewModel.Name);
                if (await DisplayAlert(AppResources.Confirm, s, AppResources.Yes, AppResources.No).ConfigureAwait(true))
                {
                    await viewModel.RemoveUser().ConfigureAwait(true);
                }
            }
            else
            {
                await DisplayAlert(AppResources.Warning, AppResources.NoScoreYet, AppResources.Close).ConfigureAwait(true);
            }
        }

        async void ShareAll_Clicked(object sender, System.EventArgs e)
        {
            if (viewModel.ScoresForView == null || viewModel.ScoresForView.Count == 0)
            {
                await DisplayAlert(AppResources.Hint, AppResources.NothingToCopy, AppResources.OK).ConfigureAwait(true);
                return;
            }

            var buttonTexts = new string[] { AppResources.ShareAllAsHtml, AppResources.ExportAllToHtml, AppResources.ShareAllAsLineGraphHtml, AppResources.ExportAllToLineGraphHtml, AppResources.ShareAllAsCsv, AppResources.ShareAllAsJson, AppResources.Share_Selected };
            var result = await DisplayActionSheet(AppResources.ExportAndShare, AppResources.Cancel, null, buttonTexts).ConfigureAwait(true);

            // Cancel or dismissing the sheet returns a string that is not in buttonTexts, or null,
            // so IndexOf gives -1 and no case runs.
            var i = Array.IndexOf(buttonTexts, result);
            // Case numbers follow the order of buttonTexts, so adding or reordering a button means
            // moving the matching case too.
            switch (i)
            {
                case 0:
                    try
                    {
                        await viewModel.ShareAllScoresAsHtmlFile().ConfigureAwait(true);
                    }
                    catch (Exception ex)
                    {
                        await ReportError(ex).ConfigureAwait(true);
                    }
                    break;
                case 1:
                    try
                    {
                        await viewModel.ExportAllScoresAsHtmlAndDisplay().ConfigureAwait(true);
                    }
                    catch (Exception ex)
                    {
                        await ReportError(ex).ConfigureAwait(true);
                    }
                    break;
                case 2:
                    try
                    {
                        await viewModel.ShareAllScoresAsLineChartHtmlFile().ConfigureAwait(true);
                    }
                    catch (Exception ex)
                    {
                        await ReportError(ex).ConfigureAwait(true);
                    }
                    break;
                case 3:
                    try
                    {
                        await viewModel.ExportAllScoresAsHtmlLineChartAndDisplay().ConfigureAwait(true);
                    }
                    catch (Exception ex)
                    {
                        await ReportError(ex).ConfigureAwait(true);
                    }
                    break;
                case 4:
                    try
                    {
                        await viewModel.ShareAllScoresAsCsvFile().ConfigureAwait(true);
                    }
                    catch (Exception ex)
                    {
                        await ReportError(ex).ConfigureAwait(true);
                    }
                    break;
                case 5:
                    try
                    {
                        await viewModel.ShareAllScoresAsJsonFile().ConfigureAwait(true);
                    }
                    catch (Exception ex)
                    {
                        await ReportError(ex).ConfigureAwait(true);
                    }
                    break;
                case 6:
                    // Only this option depends on the list selection, and without a selection a
                    // warning is shown instead.
                    if (MyListView.SelectedItem != null)
                    {
                        var scoresOfEyes = MyListView.SelectedItem as ScoresOfEyes;
                        await viewModel.ShareScoresOf1Test(scoresOfEyes).ConfigureAwait(true);
                    }
                    else
                    {
                        await DisplayAlert(AppResources.Warning, AppResources.NoRecordSelected, AppResources.Close).ConfigureAwait(true);
                    }
                    break;
            }
        }

        async void ShareScoresOf1Test_Clicked(object sender, System.EventArgs e)
        {
            // The context menu item carries its row's record as CommandParameter, so the row
            // shared need not be the selected one.
            var scoresOfEyes = (sender as MenuItem).CommandParameter as ScoresOfEyes;
            await viewModel.ShareScoresOf1Test(scoresOfEyes).ConfigureAwait(true);
        }

        async void Help_Clicked(object sender, System.EventArgs e)
        {
            if (helpPageShown)
            {
                return;
            }
            // The demo name is swapped in before the help page appears, and the BeingClosed
            // handler puts the real name back when that page closes.
            viewModel.ChangeToDemoName();
            try
            {
                var helpPage = new ScoresHelpPage();
                helpPage.BeingClosed += (a, b) =>
                {
                    viewModel.RestoreName();
                };
                helpPageShown = true;
                await Navigation.PushModalAsync(helpPage, false).ConfigureAwait(true);
            }
            finally
            {
                // PushModalAsync completes once the page is shown, not when it is closed, so the
                // flag only blocks repeated taps during the push.
                helpPageShown = false;
            }
        }

        async Task ReportError(Exception ex)
        {
            // Builds one line such as "System.IO.IOException: Disk full InnerException: Access
            // denied". Only the first inner exception's message is included.
            await DisplayAlert(AppResources.Warning, ex.GetType().FullName + ": " + ex.Message + ((ex.InnerException == null) ? string.Empty : " InnerException: " + ex.InnerException.Message), AppResources.Close).ConfigureAwait(true);
        }
    }
}
