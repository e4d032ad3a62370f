/*
 * Shows the score of a finished run and, with record scores on, saves it under a person's name and
 * eye. Init must come first: it replaces the score, raises change notices for the display
 * properties computed from it, and loads the saved names from ScoresDb. The name is either typed
 * or picked from those names, and UsePicker switches between the two. Save then copies the score
 * into a ScoreOfEye dated today.
 */
using Pelridex.VA.DB;
using Pelridex.VA.Languages;
using Pelridex.VA.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelridex.VA.ViewModels
{
    /// <summary>
    /// The score page: the score of a finished run, and with record scores on, the name and eye to save it under.
    /// </summary>
    public class ScoreViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts as an empty score so the bindings can read its fields before Init runs.
        /// </summary>
        CurrentScore score = new CurrentScore();
        string name;
        bool usePicker;
        /// <summary>
        /// Starts empty, so ShowPickerButton is false until Init loads the saved names.
        /// </summary>
        IList<string> names = new List<string>();
        bool lr;
        /// <summary>
        /// Save turns this off and nothing in this class turns it back on, so one score page saves
        /// at most once.
        /// </summary>
        bool saveEnabled = true;

        public async Task Init(CurrentScore currentScore)
        {
            score = currentScore;
            OnPropertyChanged(nameof(VASScore));
            OnPropertyChanged(nameof(Notation));
            OnPropertyChanged(nameof(ScoreDisplayed));
            OnPropertyChanged(nameof(Description));
            OnPropertyChanged(nameof(Advanced));
            // The names load after the score notices above. The Names setter raises its own
            // notices, including ShowPickerButton.
            Names = await ScoresDb.GetNamesAsync().ConfigureAwait(true);
        }

        public string ScoreLabel => AppResources.Score;

        public string VASLabel => AppResources.VASLabel;

        public string VASScore => score.VAS.ToString();

        public string Notation => score.Notation;

        public string ScoreDisplayed => score.ScoreDisplayed;

        public string Description => score.Description;

        /// <summary>
        /// Record scores is on.
        /// </summary>
        public bool Advanced => Settings.Instance.Advanced;

        public string NameLabel => AppResources.Name;

        public string KeyInName => AppResources.KeyInName;

        public string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }

        /// <summary>
        /// The name is picked from the names saved before, rather than typed.
        /// </summary>
        public bool UsePicker
        {
            get { return usePicker; }
            set
            {
                if (SetProperty(ref usePicker, value))
                {
                    OnPropertyChanged(nameof(PickerButtonImage));
                }
            }
        }

        public IList<string> Names
        {
            get { return names; }
            // Notices are raised by hand rather than through SetProperty, so assigning a list
            // always refreshes the bindings, even when the new list compares equal.
            private set
            {
                names = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(ShowPickerButton));
            }
        }

        public bool ShowPickerButton => Names.Count > 0;

        public string PickerButtonImage => UsePicker ? "keyboard.png" : "list.png";

        public string EyeLabel => AppResources.Eye;

        public string LRLabel => LR ? AppResources.Right : AppResources.Left;

        /// <summary>
        /// True: right eye, false: left eye.
        /// </summary>
        public bool LR
        {
            get { return lr; }
            set
            {
                // Changing the eye also refreshes LRLabel, which reads Right for true and Left for
                // false.
                if (SetProperty(ref lr, value))
                {
                    OnPropertyChanged(nameof(LRLabel));
                }
            }
        }

        public string SaveLabel => AppResources.Save;

        public bool SaveEnabled
        {
            get { return saveEnabled; }
            private set { SetProperty(ref saveEnabled, value); }
        }

        /// <summary>
        /// Saves the score under the name and eye, dated today.
        /// </summary>
        public async Task Save()
        {
            // Turned off before the awaited write, so a second tap cannot start another save while
            // the first is still running.
            SaveEnabled = false;
            // DateTime.Today keeps only the date and sets the time to midnight.
            var scoreOfEye = new ScoreOfEye
            {
                ChartIndex = score.ChartIndex,
                Description = score.Description,
                Notation = score.Notation,
                ScoreDisplayed = score.ScoreDisplayed,
                VAS = score.VAS,
                Date = DateTime.Today,
                LR = LR
            };
            await ScoresDb.SaveAsync(Name, scoreOfEye).ConfigureAwait(true);
        }
    }
}
