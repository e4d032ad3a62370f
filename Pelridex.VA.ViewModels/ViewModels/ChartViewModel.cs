using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;
using Pelridex.VA.Languages;
using Pelridex.VA.Models;
using Pelridex.VA.Operations;
using ITextToSpeech = Pelridex.VA.Models.ITextToSpeech;
using IVibration = Pelridex.VA.Models.IVibration;

namespace Pelridex.VA.ViewModels
{
    /// <summary>
    /// The chart screen: the chart, distance and line shown, swipes, and auto-play with its score.
    /// </summary>
    public sealed class ChartViewModel : BaseViewModel, IDisposable
    {
        const decimal footToMeter = 0.3048M;
        const int optotypesPerLine = 5;
        const int passCount = 3;
        static readonly decimal[] meterDistances = { 1M, 1.5M, 2M, 2.5M, 3M, 4M, 5M, 6M };
        static readonly decimal[] footDistances = { 4M, 5M, 6M, 8M, 10M, 13M, 16M, 20M };

        bool updatingUI;
        int shownChart = -1;
        Optotype[] optotypes;
        /// <summary>
        /// Index in optotypes of the first optotype shown.
        /// </summary>
        int position;
        decimal[] lines;
        int lineIndex;
        bool mirrored;
        bool isPlaying;
        bool paused;
        IDispatcherTimer timer;
        int answersInLine;
        int correctInLine;
        decimal? passedLine;
        double panX;
        double panY;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mirrored">Start with the chart mirrored, where the chart allows it.</param>
        public ChartViewModel(bool mirrored)
        {
            if (Settings.Instance.ProductType != ProductTypes.Optotype)
            {
                Settings.Instance.SelectedChartIndex = Settings.Instance.ProductType;
            }

            ChartNames = new List<string>(StaticConstants.ChartNames);
            RefreshDistances();
            UpdateUI();
            this.mirrored = mirrored && AllowMirror;

            PlayCommand = new Command(async () => await Play().ConfigureAwait(true));
            PausePlayCommand = new Command(PausePlay);
            StopCommand = new Command(() => IsPlaying = Paused = false);
            ToggleMirrorCommand = new Command(() =>
            {
                this.mirrored = !this.mirrored;
                OnPropertyChanged(nameof(MirrorScaleX));
            });
        }

        public Func<Task> AutoPlayHelpCallback { get; set; }

        public Func<CurrentScore, Task> ScorePageCallback { get; set; }

        public Func<Task> BlinkTempResultCallback { get; set; }

        public Func<string, string, string, Task> PopupCallback { get; set; }

        public ICommand PlayCommand { get; }

        public ICommand PausePlayCommand { get; }

        public ICommand StopCommand { get; }

        public ICommand ToggleMirrorCommand { get; }

        public List<string> ChartNames { get; }

        public int SelectedChartIndex
        {
            get { return Settings.Instance.SelectedChartIndex; }
            set
            {
                if (value < 0 || updatingUI || value == Settings.Instance.SelectedChartIndex)
                    return;

                Settings.Instance.SelectedChartIndex = value;
                Preferences.Set("Settings.SelectedChartIndex", value);
                UpdateUI();
            }
        }

        /// <summary>
        /// The meter distances, then the arm reach when set.
        /// </summary>
        public List<string> Distances { get; private set; }

        /// <summary>
        /// The foot distances, then the arm reach when set.
        /// </summary>
        public List<string> FootDistances { get; private set; }

        public int SelectedDistanceIndex
        {
            get { return Settings.Instance.SelectedDistanceIndex; }
            set
            {
                if (value < 0 || updatingUI || value == Settings.Instance.SelectedDistanceIndex)
                    return;

                Settings.Instance.SelectedDistanceIndex = value;
                Preferences.Set("Settings.SelectedDistanceIndex", value);
                UpdateUI();
            }
        }

        public int SelectedFootDistanceIndex
        {
            get { return Settings.Instance.SelectedFootDistanceIndex; }
            set
            {
                if (value < 0 || updatingUI || value == Settings.Instance.SelectedFootDistanceIndex)
                    return;

                Settings.Instance.SelectedFootDistanceIndex = value;
                Preferences.Set("Settings.SelectedFootDistanceIndex", value);
                UpdateUI();
            }
        }

        public bool UseMeter => Settings.Instance.UseMeter;

        public bool UseFoot => !Settings.Instance.UseMeter;

        /// <summary>
        /// The test distance in meters.
        /// </summary>
        public decimal Distance => Settings.Instance.UseMeter
            ? DistancesOf(true)[Settings.Instance.SelectedDistanceIndex]
            : DistancesOf(false)[Settings.Instance.SelectedFootDistanceIndex];

        /// <summary>
        /// The logMAR of the line shown.
        /// </summary>
        public decimal Line => lines[lineIndex];

        /// <summary>
        /// The optotype labels' font size: the optotype height in device-independent units.
        /// </summary>
        public double OptotypeFontSize { get; private set; }

        /// <summary>
        /// Optotypes shown: 1, or a row of 3 or 5 when MultiOptotype is on in the all-charts app and the row fits.
        /// </summary>
        public int OptotypeCount { get; private set; }

        /// <summary>
        /// The texts of the five labels; one optotype shows the first, a row of 3 the first three.
        /// </summary>
        public string[] Optotypes { get; private set; }

        /// <summary>
        /// The rotations of the five labels, in degrees.
        /// </summary>
        public double[] Rotations { get; private set; }

        /// <summary>
        /// The optotype tested: the one shown, or the middle of a row.
        /// </summary>
        public Optotype Current => optotypes[(position + OptotypeCount / 2) % optotypes.Length];

        public bool GoodFor1 => OptotypeCount == 1;

        public bool ShowThree => OptotypeCount == 3;

        public bool ShowFive => OptotypeCount == 5;

        /// <summary>
        /// Letters and numbers may be mirrored for a test through a mirror; E, C and symbols not.
        /// </summary>
        public bool AllowMirror => !ChartRules.IsDirectional(SelectedChartIndex) && SelectedChartIndex != 7;

        public double MirrorScaleX => mirrored ? -1 : 1;

        public bool ChartPickerVisible => Settings.Instance.ProductType == ProductTypes.Optotype;

        public bool ScoresButtonEnabled => Settings.Instance.ScoresButtonEnabled;

        /// <summary>
        /// The line in the result format chosen in settings.
        /// </summary>
        public string LineNotation => ChartRules.Notate(Line, Settings.Instance.MeasurementUnit);

        public bool ShowPhysicalHeight => Settings.Instance.ShowPhysicalHeight;

        public string OptotypeHeightText => $"{FontCalculator.OptotypeHeight(Distance, Line):0.0} {AppResources.mm}";

        public bool IsPlaying
        {
            get { return isPlaying; }
            set
            {
                if (!SetProperty(ref isPlaying, value))
                    return;

                if (value)
                {
                    timer ??= CreateTimer();
                    timer.Interval = TimeSpan.FromSeconds(Settings.Instance.PlayInterval);
                    timer.Start();
                }
                else
                {
                    timer?.Stop();
                }

                OnPlayStateChanged();
            }
        }

        public bool Paused
        {
            get { return paused; }
            set
            {
                if (SetProperty(ref paused, value))
                    OnPlayStateChanged();
            }
        }

        /// <summary>
        /// Auto-play is set (PlayInterval not None) and not running or paused.
        /// </summary>
        public bool PlayVisible => !InRun && Settings.Instance.PlayInterval > 0;

        /// <summary>
        /// Auto-play runs or is paused: the pause/replay and stop buttons show, and swipes record answers.
        /// </summary>
        public bool InRun => IsPlaying || Paused;

        public string PausePlayImage => IsPlaying ? "pause.png" : "play.png";

        /// <summary>
        /// The image blinked after an answer.
        /// </summary>
        public string ResultImage { get; private set; }

        public string AutoPlayHelpText => string.Format(AppResources.AutoPlayHelpText, Settings.Instance.PlayInterval);

        /// <summary>
        /// Picker and font setup by the page: picker updates are not taken as choices until EndUpdatingUI.
        /// </summary>
        public void BeginUpdatingUI()
        {
            updatingUI = true;
        }

        public void EndUpdatingUI()
        {
            updatingUI = false;
            UpdateUI();
        }

        /// <summary>
        /// Shows the chart, distance and line chosen: the line kept when it still fits, else the largest that fits.
        /// </summary>
        public void UpdateUI()
        {
            if (shownChart != SelectedChartIndex)
            {
                shownChart = SelectedChartIndex;
                optotypes = ChartRules.OptotypesOf(shownChart, Settings.Instance.EShort);
                Shuffle();
                mirrored &= AllowMirror;
            }

            var line = lines?[lineIndex];
            lines = ChartRules.LinesThatFit(Distance);
            lineIndex = line is decimal l ? Math.Max(0, Array.IndexOf(lines, l)) : 0;
            ShowLine();
        }

        /// <summary>
        /// Called back on leaving settings: saves what SettingsViewModel left unsaved and refreshes the chart.
        /// </summary>
        public void NotifySettingsChanged()
        {
            Preferences.Set("Settings.UseMeter", Settings.Instance.UseMeter);
            Preferences.Set("Settings.MeasurementUnit", (int)Settings.Instance.MeasurementUnit);
            Preferences.Set("Settings.ArmReachDistance", (double)Settings.Instance.ArmReachDistance);

            updatingUI = true;
            RefreshDistances();
            OnPropertyChanged(nameof(Distances));
            OnPropertyChanged(nameof(FootDistances));
            updatingUI = false;
            UpdateUI();
        }

        /// <summary>
        /// Pauses a running auto-play, or replays a paused one.
        /// </summary>
        public void PausePlay()
        {
            if (IsPlaying)
            {
                IsPlaying = false;
                Paused = true;
            }
            else if (Paused)
            {
                Paused = false;
                IsPlaying = true;
            }
        }

        /// <summary>
        /// A swipe on the chart, taken on Completed from the Running totals: in auto-play an answer, else
        /// up bigger, down smaller, left next (or shuffle a row), right prior.
        /// </summary>
        public async Task HandlePan(PanUpdatedEventArgs e)
        {
            if (e.StatusType == GestureStatus.Running)
            {
                panX = e.TotalX;
                panY = e.TotalY;
                return;
            }

            if (e.StatusType != GestureStatus.Completed || (panX == 0 && panY == 0))
                return;

            var direction = Math.Abs(panX) > Math.Abs(panY)
                ? panX > 0 ? Direction.Right : Direction.Left
                : panY > 0 ? Direction.Down : Direction.Up;
            panX = panY = 0;

            if (InRun)
            {
                await Answer(direction).ConfigureAwait(true);
                return;
            }

            switch (direction)
            {
                case Direction.Up:
                    ChangeLine(-1);
                    break;
                case Direction.Down:
                    ChangeLine(1);
                    break;
                case Direction.Left:
                    Next(1);
                    break;
                default:
                    Next(-1);
                    break;
            }

            DependencyService.Get<IVibration>().PanOK();
        }

        async Task Play()
        {
            answersInLine = correctInLine = 0;
            passedLine = null;
            Shuffle();
            ShowRow();
            Speak();
            IsPlaying = true;
            await AutoPlayHelpCallback().ConfigureAwait(true);
        }

        /// <summary>
        /// Records the answer for the optotype tested, then moves on: the next optotype, the next smaller line
        /// after five answers with three correct, or the end of the run.
        /// </summary>
        async Task Answer(Direction direction)
        {
            var directional = ChartRules.IsDirectional(shownChart);
            if (!directional && (direction == Direction.Up || direction == Direction.Down))
                return;

            var correct = directional ? direction == Current.Rotation : direction == Direction.Right;
            answersInLine++;
            correctInLine += correct ? 1 : 0;
            ResultImage = correct ? "correct.png" : "missed.png";
            OnPropertyChanged(nameof(ResultImage));
            DependencyService.Get<IVibration>().PanOK();

            var ended = false;
            if (answersInLine < optotypesPerLine)
            {
                NextInPlay();
            }
            else if (correctInLine >= passCount && lineIndex < lines.Length - 1)
            {
                passedLine = Line;
                answersInLine = correctInLine = 0;
                lineIndex++;
                Shuffle();
                ShowLine();
                Speak();
                RestartTimer();
            }
            else
            {
                if (correctInLine >= passCount)
                {
                    passedLine = Line;
                }

                IsPlaying = Paused = false;
                ended = true;
            }

            await BlinkTempResultCallback().ConfigureAwait(true);

            if (!ended)
                return;

            if (passedLine is decimal line)
            {
                DependencyService.Get<IVibration>().ResultReady();
                await ScorePageCallback(ChartRules.Score(line, Settings.Instance.MeasurementUnit)).ConfigureAwait(true);
            }
            else
            {
                await PopupCallback(AppResources.Hint, AppResources.NoLinePassed, AppResources.OK).ConfigureAwait(true);
            }
        }

        void NextInPlay()
        {
            Shuffle();
            ShowRow();
            Speak();
            RestartTimer();
        }

        void RestartTimer()
        {
            if (IsPlaying)
            {
                timer.Stop();
                timer.Start();
            }
        }

        IDispatcherTimer CreateTimer()
        {
            var t = (Application.Current?.Dispatcher ?? Dispatcher.GetForCurrentThread()).CreateTimer();
            t.Tick += (s, e) =>
            {
                Shuffle();
                ShowRow();
                Speak();
            };
            return t;
        }

        void ChangeLine(int step)
        {
            var index = Math.Clamp(lineIndex + step, 0, lines.Length - 1);
            if (index == lineIndex)
                return;

            lineIndex = index;
            Shuffle();
            ShowLine();
            Speak();
        }

        void Next(int step)
        {
            if (GoodFor1)
            {
                position = (position + step + optotypes.Length) % optotypes.Length;
            }
            else
            {
                Shuffle();
            }

            ShowRow();
            Speak();
        }

        void Shuffle()
        {
            Random.Shared.Shuffle(optotypes);
            position = 0;
        }

        void ShowLine()
        {
            OptotypeFontSize = FontCalculator.OptotypeSize(Distance, Line);
            var multi = Settings.Instance.MultiOptotype && Settings.Instance.ProductType == ProductTypes.Optotype;
            OptotypeCount = !multi ? 1
                : FontCalculator.Fits(OptotypeFontSize, 5) ? 5
                : FontCalculator.Fits(OptotypeFontSize, 3) ? 3 : 1;
            ShowRow();
            OnPropertyChanged(string.Empty);
        }

        void ShowRow()
        {
            var row = Enumerable.Range(0, 5).Select(i => optotypes[(position + i) % optotypes.Length]).ToArray();
            Optotypes = row.Select(o => o.Text).ToArray();
            Rotations = row.Select(o => (double)o.Rotation).ToArray();
            OnPropertyChanged(nameof(Optotypes));
            OnPropertyChanged(nameof(Rotations));
        }

        /// <summary>
        /// With the voice hint on, speaks the optotypes shown.
        /// </summary>
        void Speak()
        {
            if (Settings.Instance.VoiceOn)
            {
                var words = Enumerable.Range(0, OptotypeCount).Select(i => optotypes[(position + i) % optotypes.Length].Spoken);
                DependencyService.Get<ITextToSpeech>().Speak(string.Join(" ", words));
            }
        }

        void OnPlayStateChanged()
        {
            OnPropertyChanged(nameof(InRun));
            OnPropertyChanged(nameof(PlayVisible));
            OnPropertyChanged(nameof(PausePlayImage));
        }

        /// <summary>
        /// The test distances of a unit in meters: the predefined ones, then the arm reach when set.
        /// </summary>
        static List<decimal> DistancesOf(bool meter)
        {
            var list = (meter ? meterDistances : footDistances.Select(d => d * footToMeter)).ToList();
            if (Settings.Instance.ArmReachDistance > 0)
            {
                list.Add(Settings.Instance.ArmReachDistance);
            }

            return list;
        }

        void RefreshDistances()
        {
            var meters = DistancesOf(true);
            var feet = DistancesOf(false);
            Distances = meters.Select(d => $"{d:0.##} {AppResources.m}").ToList();
            FootDistances = feet.Select(d => $"{d / footToMeter:0.#} {AppResources.ft}").ToList();
            Settings.Instance.SelectedDistanceIndex = Math.Min(Settings.Instance.SelectedDistanceIndex, meters.Count - 1);
            Settings.Instance.SelectedFootDistanceIndex = Math.Min(Settings.Instance.SelectedFootDistanceIndex, feet.Count - 1);
        }

        public void Dispose()
        {
            timer?.Stop();
            timer = null;
        }
    }
}
