/*
 * Loads a person's stored scores from ScoresDb and turns each row into a view row carrying the VAS
 * change from the row before. It then exposes the rows for binding, or exports them: as CSV, JSON
 * or HTML files through the share sheet, or by posting them to the scores service and opening or
 * downloading the page it builds. Init must run first, since it fills Names, picks Name and loads
 * the rows. While the demo name shows, savedName is non-null and LoadScores does nothing until
 * RestoreName puts the real name back.
 */
using Newtonsoft.Json;
using Pelridex.VA.DB;
using Pelridex.VA.FeedbackService.Controllers.Client;
using Pelridex.VA.Languages;
using Pelridex.VA.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Pelridex.VA.ViewModels
{
    /// <summary>
    /// The scores list of a person, with export and share.
    /// </summary>
    public class ScoresViewModel : BaseViewModel
    {
        IList<string> names = new List<string>();
        string name;
        List<ScoresForView> scoresForView = new List<ScoresForView>();
        /// <summary>
        /// The real name and names while the help overlay shows the demo name; null otherwise.
        /// </summary>
        string savedName;
        /// <summary>
        /// Set together with savedName, but only savedName is checked to tell whether the demo name
        /// is showing.
        /// </summary>
        IList<string> savedNames;

        public async Task Init()
        {
            Names = await ScoresDb.GetNamesAsync().ConfigureAwait(true);
            // Keeps the current Name while it is still stored; otherwise takes the first name, or
            // null when there are none, and then LoadScores loads nothing.
            if (Name is null || !Names.Contains(Name))
            {
                Name = Names.FirstOrDefault();
            }
            await LoadScores().ConfigureAwait(true);
        }

        public string VAScores => AppResources.Scores;

        public string NameLabel => AppResources.Name;

        public GridLength NamePickerWidth => new GridLength(Settings.ForSmallScreen ? 200 : 260);

        public IList<string> Names
        {
            get { return names; }
            private set
            {
                names = value;
                OnPropertyChanged();
            }
        }

        public string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }

        /// <summary>
        /// The scores of the person, oldest first, each with the change from the row before.
        /// </summary>
        public List<ScoresForView> ScoresForView
        {
            get { return scoresForView; }
            private set
            {
                scoresForView = value;
                OnPropertyChanged();
                // IsRecent is computed from the list, so it is notified whenever the list is
                // replaced.
                OnPropertyChanged(nameof(IsRecent));
            }
        }

        /// <summary>
        /// There are scores to share.
        /// </summary>
        public bool IsRecent => ScoresForView.Count > 0;

        public async Task LoadScores()
        {
            // With the demo name showing, a load would query the demo name, so the current list is
            // kept instead.
            if (savedName is not null || Name is null)
            {
                return;
            }

            var rows = await ScoresDb.LoadAsync(Name).ConfigureAwait(true);
            var list = new List<ScoresForView>();
            ScoresForView previous = null;
            // Nullable arithmetic gives a null delta when either value is missing: the first row
            // has no previous, so its deltas are null, and LVAS 70 then 75 gives LDelta 5.
            foreach (var r in rows)
            {
                var row = new ScoresForView
                {
                    ChartIndex = r.ChartIndex,
                    Date = r.Date,
                    Notation = r.Notation,
                    LScoreDisplayed = r.LScoreDisplayed,
                    LVAS = r.LVAS,
                    RScoreDisplayed = r.RScoreDisplayed,
                    RVAS = r.RVAS,
                    IsRecent = r.LVAS.HasValue || r.RVAS.HasValue,
                    LDelta = r.LVAS - previous?.LVAS,
                    RDelta = r.RVAS - previous?.RVAS
                };
                list.Add(row);
                previous = row;
            }
            // Assigned once after the loop, so bindings refresh a single time.
            ScoresForView = list;
        }

        public async Task RemoveUser()
        {
            await ScoresDb.ClearScoresAsync(Name ?? string.Empty).ConfigureAwait(true);
            // Clearing Name makes Init pick the first remaining name.
            Name = null;
            ScoresForView = new List<ScoresForView>();
            await Init().ConfigureAwait(true);
        }

        public async Task ShareAllScoresAsCsvFile()
        {
            var b = new StringBuilder();
            b.AppendLine("Date,Notation,Left,Left VAS,Right,Right VAS");
            foreach (var s in ScoresForView)
            {
                // A null VAS is written as an empty field, because string.Join treats null items
                // as empty.
                b.AppendLine(string.Join(",", s.Date.ToString("yyyy-MM-dd"), Csv(s.Notation), Csv(s.LScoreDisplayed), s.LVAS, Csv(s.RScoreDisplayed), s.RVAS));
            }
            await ShareFile("VAScores.csv", b.ToString()).ConfigureAwait(true);
        }

        static string Csv(string value)
        {
            // Quotes a field only when it has a comma or quote, doubling inner quotes: He said "x"
            // becomes "He said ""x""". Null passes through and ends up as an empty field.
            return value is not null && (value.Contains(',') || value.Contains('"')) ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
        }

        public async Task ShareAllScoresAsJsonFile()
        {
            var patient = new ScoresOfPatient { Name = Name, AllScores = ScoresForView.ToArray() };
            await ShareFile("VAScores.json", JsonConvert.SerializeObject(patient, Formatting.Indented)).ConfigureAwait(true);
        }

        public async Task ShareAllScoresAsHtmlFile()
        {
            await ShareFile("VAScores.html", await GetPageAsync(false).ConfigureAwait(true)).ConfigureAwait(true);
        }

        public async Task ShareAllScoresAsLineChartHtmlFile()
        {
            await ShareFile("VAScoresLineGraph.html", await GetPageAsync(true).ConfigureAwait(true)).ConfigureAwait(true);
        }

        public async Task ExportAllScoresAsHtmlAndDisplay()
        {
            await Launcher.OpenAsync(await PostScoresAsync(false).ConfigureAwait(true)).ConfigureAwait(true);
        }

        public async Task ExportAllScoresAsHtmlLineChartAndDisplay()
        {
            await Launcher.OpenAsync(await PostScoresAsync(true).ConfigureAwait(true)).ConfigureAwait(true);
        }

        /// <summary>
        /// Posts the scores to the service, and returns the address of the page it makes of them.
        /// </summary>
        async Task<Uri> PostScoresAsync(bool lineGraph)
        {
            // A client is made per call and disposed after the result address is built.
            using (var client = new HttpClient() { BaseAddress = new Uri(UrlConstants.ApiBaseUrl) })
            {
                var id = await PostAsync(new Scores(client), lineGraph).ConfigureAwait(true);
                // The id returned by the post is resolved against ApiBaseUrl by the usual relative
                // URI rules.
                return new Uri(client.BaseAddress, "api/Scores/" + id.ToString());
            }
        }

        /// <summary>
        /// Posts the scores to the service, and returns the page it makes of them.
        /// </summary>
        async Task<string> GetPageAsync(bool lineGraph)
        {
            using (var client = new HttpClient() { BaseAddress = new Uri(UrlConstants.ApiBaseUrl) })
            {
                var scores = new Scores(client);
                var id = await PostAsync(scores, lineGraph).ConfigureAwait(true);
                // The response is disposed only after its body has been read as text.
                using (var response = await scores.GetAsync(id).ConfigureAwait(true))
                {
                    return await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                }
            }
        }

        Task<Guid> PostAsync(Scores scores, bool lineGraph)
        {
            var all = ScoresForView.ToArray();
            // Both endpoints receive every row and the current Name; only the endpoint differs.
            return lineGraph ? scores.PostScoresDataForLineGraphAsync(all, Name) : scores.PostScoresDataForDetailsAsync(all, Name);
        }

        async Task ShareFile(string fileName, string content)
        {
            // Files go to the cache directory, and a later share of the same name overwrites the
            // file.
            var path = Path.Combine(FileSystem.CacheDirectory, fileName);
            await File.WriteAllTextAsync(path, content).ConfigureAwait(true);
            await Share.RequestAsync(new ShareFileRequest { Title = VAScores, File = new ShareFile(path) }).ConfigureAwait(true);
        }

        public async Task ShareScoresOf1Test(ScoresOfEyes scoresOfEyes)
        {
            var text = await ClipboardFunc.ScoresToText(scoresOfEyes, Name).ConfigureAwait(true);
            await Share.RequestAsync(new ShareTextRequest(text, VAScores)).ConfigureAwait(true);
        }

        /// <summary>
        /// Shows a demo name in place of the real one while the help overlay shows.
        /// </summary>
        public void ChangeToDemoName()
        {
            // An empty string stands in for no name, so savedName is still non-null and marks the
            // demo state; RestoreName then sets Name to an empty string, not null.
            savedName = Name ?? string.Empty;
            savedNames = Names;
            Names = new List<string> { AppResources.DemoName };
            Name = AppResources.DemoName;
        }

        public void RestoreName()
        {
            if (savedName is null)
            {
                return;
            }

            Names = savedNames;
            Name = savedName;
            // Cleared last so LoadScores works again; the scores themselves are not reloaded here.
            savedName = null;
        }
    }
}
