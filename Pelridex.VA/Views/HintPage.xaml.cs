/*
 * Shows a hint popup with a caption, text, a cancel label, a "don't show again" option and an
 * optional help link. The static Display method builds the page on the first window's page, and
 * does nothing if a modal page already hosts a HintPage. Closing passes the NoMore choice to the
 * choice callback. The help button closes the popup before running the help callback.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using Pelridex.VA.Languages;

namespace Pelridex.VA.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HintPage : Popup
    {
        HintPage()
        {
            InitializeComponent();
        }

        HintPage(string title, string content, string cancel, Action<bool> choiceCallback, Action helpCallback)
        {
            Caption = title;
            MainText = content;
            CancelText = cancel;
            ChoiceCallback = choiceCallback;
            HelpCallback = helpCallback;
            InitializeComponent();
        }

        Action<bool> ChoiceCallback { get; set; }
        Action HelpCallback { get; set; }

        /// <summary>
        /// The help link counts as available only when a help callback was passed in.
        /// </summary>
        public bool HelpLinkAvailable { get => this.HelpCallback != null; }

        public static async Task Display(string title, string content, string cancel, Action<bool> choiceCallback, Action helpCallback)
        {
            var page = Application.Current.Windows[0].Page;
            // Looks for any modal ContentPage whose content is a HintPage, so hints never stack.
            if (page.Navigation.ModalStack.OfType<ContentPage>().Where(x => x.Content is HintPage).Count() > 0)
                return;

            await page.ShowPopupAsync(new HintPage(title, content, cancel, choiceCallback, helpCallback));
        }

        public string Caption { get; private set; }
        public string MainText { get; private set; }

        public string CancelText { get; private set; }

        public string HelpText => AppResources.Help;


        public bool NoMore { get; set; }

        public string NoMoreLabel => AppResources.DontShowHintAgain;

        async void OnClose(object sender, EventArgs e)
        {
            // The callback gets the NoMore value before the popup closes.
            ChoiceCallback?.Invoke(this.NoMore);

            await CloseAsync();

        }

        async void HelpButton_Clicked(object sender, EventArgs e)
        {
            // If a MainHelpPage is already on the modal stack, the click is ignored and the popup
            // stays open.
            if (Navigation.ModalStack.Where(x => x is MainHelpPage).Count() > 0)
                return;

            await CloseAsync();

            HelpCallback?.Invoke();
        }
    }
}
