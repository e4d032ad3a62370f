/*
 * Runs ScoresDb and the score and feedback view models against the web service code, which
 * ServiceFixture starts once for the class on a loopback port the system picks. Scores go to one
 * database shared by the whole run, so each test that saves scores makes a person with a GUID name
 * of its own. UrlConstants.ApiBaseUrl, AndroidHost.Output and environment variables are
 * process-wide, so the tests here that swap one put it back in a finally block. The HTML tests
 * compare the file the app shares with the page the service returns at the address the app opens.
 */
using System.Text.RegularExpressions;
using Android.Host;
using Microsoft.AspNetCore.Builder;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using Pelridex.VA;
using Pelridex.VA.DB;
using Pelridex.VA.Languages;
using Pelridex.VA.Models;
using Pelridex.VA.ViewModels;
using Pelridex.WebService;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pelridex.Tests
{
    /// <summary>
    /// The web service stand-in, started in this process on a free loopback port, with the app's clients pointed at it.
    /// </summary>
    public sealed class ServiceFixture : IAsyncLifetime
    {
        WebApplication app;
        /// <summary>
        /// The address in use before the fixture started, put back on dispose.
        /// </summary>
        string oldUrl;

        public string Url { get; private set; }

        public async Task InitializeAsync()
        {
            // Port 0 lets the system pick a free port. app.Urls is read only after StartAsync,
            // when it holds the bound address with the real port and no trailing slash; the HTML
            // test therefore appends "/api/Scores/".
            app = Service.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await app.StartAsync();
            Url = app.Urls.First();
            oldUrl = UrlConstants.ApiBaseUrl;
            // Only clients inside this process follow this value; the feedback test below gives a
            // launched app its address through PELRIDEX_API_URL.
            UrlConstants.ApiBaseUrl = Url;
        }

        public async Task DisposeAsync()
        {
            UrlConstants.ApiBaseUrl = oldUrl;
            await app.DisposeAsync();
        }
    }

    /// <summary>
    /// IClassFixture makes xUnit create one ServiceFixture for this class, start it before the
    /// class's first test and dispose it after the last.
    /// </summary>
    public class ScoresTests : IClassFixture<ServiceFixture>
    {
        readonly ServiceFixture service;

        public ScoresTests(ServiceFixture service)
        {
            this.service = service;
        }

        static async Task Save(string name, bool lr, int vas, DateTime date)
        {
            // ScoreDisplayed is "s" followed by the VAS, which keeps the shown text
            // distinguishable from the number, so a CSV row reads s50 next to 50.
            await ScoresDb.SaveAsync(name, new ScoreOfEye { Date = date, LR = lr, VAS = vas, ScoreDisplayed = "s" + vas, Notation = "VAS", ChartIndex = 5 });
        }

        /// <summary>
        /// A person with three tests: both eyes, then the left only, then both.
        /// </summary>
        static async Task<ScoresViewModel> LoadThreeTests()
        {
            // The saves give three days: day -10 has left 60 and right 70, day -9 has left 65, and
            // day -8 has left 50 and right 80. LR false is the left eye.
            var name = "P" + Guid.NewGuid().ToString("N");
            var day = DateTime.Today.AddDays(-10);
            await Save(name, false, 60, day);
            await Save(name, true, 70, day);
            await Save(name, false, 65, day.AddDays(1));
            await Save(name, false, 50, day.AddDays(2));
            await Save(name, true, 80, day.AddDays(2));
            var vm = new ScoresViewModel { Name = name };
            await vm.LoadScores();
            return vm;
        }

        [Fact]
        public async Task ScorePage_SavesBothEyesOfOneDayInOneRow()
        {
            var name = "P" + Guid.NewGuid().ToString("N");
            foreach (var (lr, vas) in new[] { (false, 85), (true, 95) })
            {
                var vm = new ScoreViewModel();
                await vm.Init(new CurrentScore { VAS = vas, ChartIndex = 3, Notation = "VAS", ScoreDisplayed = vas.ToString() });
                vm.Name = name;
                vm.LR = lr;
                await vm.Save();
            }

            // LR false fills the left columns and true the right, and both saves for one name and
            // day end up in a single row dated today.
            var row = Assert.Single(await ScoresDb.LoadAsync(name));
            Assert.Equal((85, "85", 95, "95", DateTime.Today), (row.LVAS, row.LScoreDisplayed, row.RVAS, row.RScoreDisplayed, row.Date));
            var next = new ScoreViewModel();
            // A new score page afterwards offers the saved name through its picker.
            await next.Init(new CurrentScore());
            Assert.True(next.ShowPickerButton);
            Assert.Contains(name, next.Names);
        }

        [Fact]
        public async Task ScoresList_RowsHaveDeltasAgainstThePreviousRow()
        {
            var vm = await LoadThreeTests();

            Assert.True(vm.IsRecent);
            Assert.Equal(new int?[] { 60, 65, 50 }, vm.ScoresForView.Select(s => s.LVAS));
            // Each delta compares with the row just above: 65 - 60 = 5 and 50 - 65 = -15.
            Assert.Equal(new int?[] { null, 5, -15 }, vm.ScoresForView.Select(s => s.LDelta));
            Assert.Equal(new int?[] { 70, null, 80 }, vm.ScoresForView.Select(s => s.RVAS));
            // The third row has no right delta although 70 is two rows up, because the middle row
            // has no right score; a missing value on either side gives null.
            Assert.Equal(new int?[] { null, null, null }, vm.ScoresForView.Select(s => s.RDelta));
        }

        [Fact]
        public async Task ScoresList_RemoveUserDropsThePersonAndTheRows()
        {
            var vm = await LoadThreeTests();
            var name = vm.Name;

            await vm.RemoveUser();

            Assert.Empty(await ScoresDb.LoadAsync(name));
            Assert.DoesNotContain(name, vm.Names);
            // After removal the view model no longer points at the removed name.
            Assert.NotEqual(name, vm.Name);
        }

        [Fact]
        public async Task Feedback_EmptyBodyWarnsAndSendsNothing()
        {
            var vm = new FeedbackMessageViewModel { SenderName = "A", Subject = "S", Body = " " };
            var oldUrl = UrlConstants.ApiBaseUrl;
            UrlConstants.ApiBaseUrl = "http://127.0.0.1:9"; // nothing listens: a send would report the network
            try
            {
                // A body of a single space counts as empty, and MessageEmpty comes back instead of
                // the network problem only if this check runs before any send.
                Assert.Equal(AppResources.MessageEmpty, await vm.SendAsync());
            }
            finally
            {
                UrlConstants.ApiBaseUrl = oldUrl;
            }
        }

        // The tests below need the Essentials of the Android host stand-in (FileSystem, Share, Launcher).

        [Fact]
        public async Task ScoresList_CsvAndJsonFilesHoldTheRows()
        {
            var vm = await LoadThreeTests();

            await vm.ShareAllScoresAsCsvFile();
            await vm.ShareAllScoresAsJsonFile();

            var csv = File.ReadAllLines(Path.Combine(FileSystem.CacheDirectory, "VAScores.csv"));
            // Four lines for three rows; csv[3] is day -8 in the order date, notation, left shown,
            // left VAS, right shown, right VAS.
            Assert.Equal(4, csv.Length);
            Assert.Equal($"{DateTime.Today.AddDays(-8):yyyy-MM-dd},VAS,s50,50,s80,80", csv[3]);
            var json = JsonConvert.DeserializeObject<ScoresOfPatient>(File.ReadAllText(Path.Combine(FileSystem.CacheDirectory, "VAScores.json")));
            Assert.Equal(vm.Name, json.Name);
            // The JSON keeps the middle row's missing right score as null.
            Assert.Equal(new int?[] { 70, null, 80 }, json.AllScores.Select(s => s.RVAS));
        }

        [Theory]
        [InlineData(false, "VAScores.html", "<td>50</td><td>-15</td>")]
        [InlineData(true, "VAScoresLineGraph.html", "<polyline points=\"50,")]
        public async Task ScoresList_HtmlExportsShowTheServicesPageOfTheScores(bool lineGraph, string fileName, string mark)
        {
            var vm = await LoadThreeTests();
            var device = new StringWriter();
            var oldOutput = AndroidHost.Output;
            // The device lines "file" and "open" checked below are read from this writer; the old
            // output is restored in finally so later tests write where they did before.
            AndroidHost.Output = device;
            try
            {
                await (lineGraph ? vm.ShareAllScoresAsLineChartHtmlFile() : vm.ShareAllScoresAsHtmlFile());
                await (lineGraph ? vm.ExportAllScoresAsHtmlLineChartAndDisplay() : vm.ExportAllScoresAsHtmlAndDisplay());
            }
            finally
            {
                AndroidHost.Output = oldOutput;
            }

            var shared = File.ReadAllText(Path.Combine(FileSystem.CacheDirectory, fileName));
            Assert.Contains(mark, shared);
            Assert.Contains(vm.Name, shared);
            Assert.Contains("file " + Path.Combine(FileSystem.CacheDirectory, fileName), device.ToString());
            var opened = Regex.Match(device.ToString(), "open (\\S+)").Groups[1].Value;
            Assert.StartsWith(service.Url + "/api/Scores/", opened);
            using var client = new HttpClient();
            // The page fetched from the opened address equals the shared file exactly, which shows
            // that the file holds the service's page.
            Assert.Equal(shared, await client.GetStringAsync(opened));
        }

        [Fact]
        public void Feedback_MessageReachesTheServiceElseTheNetworkProblemShows()
        {
            // With the fixture's address the message is sent and the about page returns; port 9
            // has no listener, so the network problem shows instead.
            foreach (var (url, sent) in new[] { (service.Url, true), ("http://127.0.0.1:9", false) })
            {
                Environment.SetEnvironmentVariable("PELRIDEX_API_URL", url);
                try
                {
                    HostTests.WithApp("Pelridex.VA.Droid", "Pelridex.VA.Droid.dll", (phone, device) =>
                    {
                        phone.Run("tap Close");
                        phone.Run("tap settingsButton");
                        phone.Run("tap AboutLabel");
                        phone.Run("tap SendMessageToDev");
                        phone.Run("type Body Hello");
                        phone.Run("tap Send");
                        var screen = phone.Run("wait 2000");

                        Assert.Equal(sent, screen.StartsWith("[AboutPage]"));
                        Assert.Equal(!sent, screen.Contains(AppResources.NetworkProblem));
                    });
                }
                finally
                {
                    // Cleared so that apps started by later tests don't inherit it.
                    Environment.SetEnvironmentVariable("PELRIDEX_API_URL", null);
                }
            }
        }
    }
}
