/*
 * Builds a plain-text report of eye test scores, places it on the system clipboard and returns the
 * same text. Both public methods write one "Name" line and then call CopyScores for each score
 * set, so single and bulk exports give identical per-score blocks.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Pelridex.VA.Languages;
using Pelridex.VA.Models;
using Microsoft.Maui.ApplicationModel.DataTransfer;

namespace Pelridex.VA.ViewModels
{
    static class ClipboardFunc
    {
        public static async Task<string> ScoresToText(ScoresOfEyes s, string name)
        {
            var builder = new StringBuilder();
            builder.AppendLine("Name: " + name);
            CopyScores(s, builder);

            var text = builder.ToString();
            // The clipboard write is awaited before returning, so the returned text has already
            // been copied.
            await Clipboard.SetTextAsync(text);
            return text;
        }

        private static void CopyScores(ScoresOfEyes s, StringBuilder builder)
        {
            builder.AppendLine("Date: " + s.Date.ToString("yyyy-MM-dd"));
            // The chart name comes from the current global setting, not from the score set, so
            // every block in one report names the same chart.
            var chartName = StaticConstants.ChartNames[Settings.Instance.SelectedChartIndex];

            builder.AppendLine("Chart: " + chartName);

            // For "VAS" notation only the two VAS lines are written; any other notation also
            // writes the notation and both displayed scores.
            if (s.Notation != "VAS")
            {
                builder.AppendLine("Notation: " + s.Notation);
                builder.AppendLine("Left Score: " + s.LScoreDisplayed);
                builder.AppendLine("Right Score: " + s.RScoreDisplayed);
            }

            builder.AppendLine("Left VAS: " + s.LVAS.ToString());
            builder.AppendLine("Right VAS: " + s.RVAS.ToString());
        }

        public static async Task<string> AllScoresToText(IEnumerable<ScoresForView> allScores, string name)
        {
            var builder = new StringBuilder();
            builder.AppendLine("Name: " + name);
            // An empty sequence gives a report with only the Name line.
            foreach (var scores in allScores)
            {
                CopyScores(scores, builder);
            }

            var text = builder.ToString();
            await Clipboard.SetTextAsync(text);
            return text;
        }
    }
}
