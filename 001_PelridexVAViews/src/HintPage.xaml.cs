using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Pelridex.VA.Languages;

namespace Pelridex.VA.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HintPage : PopupPage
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

        public bool HelpLinkAvailable { get => this.HelpCallback != null; }

        public static async Task Display(string title, string content, string cancel, Action<bool> choiceCallback, Action helpCallback)
        {
            if (PopupNavigation.Instance.PopupStack.Where(x => x is HintPage).Count() > 0)
                return;

            await PopupNavigation.Instance.PushAsync(new HintPage(title, content, cancel, choiceCallback, helpCallback), true);
        }

        public string Caption { get; private set; }
        public string MainText { get; private set; }

        public string CancelText { get; private set; }

        public string HelpText => AppResources.Help;


        public bool NoMore { get; set; }

        public string NoMoreLabel => AppResources.DontShowHintAgain;

        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();

        }

        async void OnClose(object sender, EventArgs e)
        {
            ChoiceCallback?.Invoke(this.NoMore);

            await PopupNavigation.Instance.PopAsync(true);

        }

        async void HelpButton_Clicked(object sender, EventArgs e)
        {
            if (Navigation.ModalStack.Where(x => x is MainHelpPage).Count() > 0)
                return;

            await PopupNavigation.Instance.PopAsync(true);

            HelpCallback?.Invoke();
        }
    }
}
