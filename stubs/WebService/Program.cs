// Stand-in for the web service behind https://api.example and https://service.example/ (UrlConstants.ApiBaseUrl and
// ServiceBaseUrl): POST api/Feedback keeps and prints a message; POST api/Scores/details?name= and api/Scores/linegraph?name=
// keep the posted scores and answer a new id; GET api/Scores/{id} answers an HTML page of those scores, a table or a line chart
// drawn as SVG. Bound to 127.0.0.1: dotnet WebService.dll --urls http://127.0.0.1:PORT (or ASPNETCORE_URLS); port 5080 by default.
using System.Collections.Concurrent;
using System.Globalization;
using System.Net;
using System.Text;
using Microsoft.AspNetCore.Mvc;
using Pelridex.VA.FeedbackService.Client;
using Pelridex.VA.Models;

namespace Pelridex.WebService
{
    /// <summary>
    /// Everything is held in memory only, for the life of the process, so a restart loses every id
    /// and a lookup by that id then answers 404. Feedback goes into a queue, and its running count
    /// is printed with each message. A score post is stored under a fresh Guid together with the
    /// chosen view and the name, where a missing name becomes empty. A later GET reads that tuple
    /// and wraps either the table or the SVG chart in one HTML page.
    /// </summary>
    public static class Service
    {
        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        /// <summary>
        /// The service, bound to the address given by --urls (or ASPNETCORE_URLS), else http://127.0.0.1:5080.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://127.0.0.1:5080");
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();
            var messages = new ConcurrentQueue<FeedbackMessage>();
            var posted = new ConcurrentDictionary<Guid, (bool LineGraph, string Name, ScoresForView[] Scores)>();

            app.MapPost("api/Feedback", (FeedbackMessage m) =>
            {
                messages.Enqueue(m);
                Console.WriteLine($"feedback {messages.Count} from {m.SenderName} <{m.SenderEmail}>: {m.Subject}\n{m.Body}\n{m.DeviceInfo}");
                return Results.Ok();
            });
            app.MapPost("api/Scores/details", ([FromQuery] string name, ScoresForView[] scores) => Keep(posted, false, name, scores));
            app.MapPost("api/Scores/linegraph", ([FromQuery] string name, ScoresForView[] scores) => Keep(posted, true, name, scores));
            app.MapGet("api/Scores/{id:guid}", (Guid id) => posted.TryGetValue(id, out var p)
                ? Results.Content(Page(p.Name, p.LineGraph ? LineGraph(p.Scores) : Table(p.Scores)), "text/html; charset=utf-8")
                : Results.NotFound());
            return app;
        }

        static Guid Keep(ConcurrentDictionary<Guid, (bool, string, ScoresForView[])> posted, bool lineGraph, string name, ScoresForView[] scores)
        {
            var id = Guid.NewGuid();
            posted[id] = (lineGraph, name ?? string.Empty, scores);
            return id;
        }

        static string Page(string name, string body)
        {
            var title = WebUtility.HtmlEncode("Visual acuity scores of " + name);
            return $"<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>{title}</title></head>\n<body><h1>{title}</h1>\n{body}</body></html>\n";
        }

        static string Table(ScoresForView[] scores)
        {
            var b = new StringBuilder("<table border=\"1\">\n<tr><th>Date</th><th>Notation</th><th>Left</th><th>Left VAS</th><th>Change</th><th>Right</th><th>Right VAS</th><th>Change</th></tr>\n");
            foreach (var s in scores)
            {
                var cells = new object[] { s.Date.ToString("yyyy-MM-dd"), s.Notation, s.LScoreDisplayed, s.LVAS, s.LDelta, s.RScoreDisplayed, s.RVAS, s.RDelta };
                b.Append("<tr>").Append(string.Concat(cells.Select(c => "<td>" + WebUtility.HtmlEncode(Convert.ToString(c, CultureInfo.InvariantCulture)) + "</td>"))).Append("</tr>\n");
            }
            return b.Append("</table>\n").ToString();
        }

        /// <summary>
        /// VAS (0 to 100) of each eye by date, as two polylines in an SVG of 600 x 300.
        /// </summary>
        static string LineGraph(ScoresForView[] scores)
        {
            double X(int i) => 50 + i * 500.0 / Math.Max(scores.Length - 1, 1);
            double Y(int vas) => 260 - vas * 2.2;
            string Series(Func<ScoresForView, int?> vas, string color)
            {
                var points = scores.Select((s, i) => (X: X(i), V: vas(s))).Where(p => p.V.HasValue).Select(p => (p.X, Y: Y(p.V.Value))).ToList();
                var line = string.Join(" ", points.Select(p => FormattableString.Invariant($"{p.X:0.#},{p.Y:0.#}")));
                var dots = string.Concat(points.Select(p => FormattableString.Invariant($"<circle cx=\"{p.X:0.#}\" cy=\"{p.Y:0.#}\" r=\"3\" fill=\"{color}\"/>")));
                return $"\n<polyline points=\"{line}\" fill=\"none\" stroke=\"{color}\"/>{dots}";
            }

            var b = new StringBuilder("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"600\" height=\"300\" font-size=\"10\">\n");
            b.Append("<line x1=\"50\" y1=\"40\" x2=\"50\" y2=\"260\" stroke=\"black\"/><line x1=\"50\" y1=\"260\" x2=\"560\" y2=\"260\" stroke=\"black\"/>\n");
            foreach (var vas in new[] { 0, 50, 100 })
            {
                b.Append(FormattableString.Invariant($"<text x=\"20\" y=\"{Y(vas) + 3:0.#}\">{vas}</text>"));
            }
            for (var i = 0; i < scores.Length; i++)
            {
                b.Append(FormattableString.Invariant($"<text x=\"{X(i) - 25:0.#}\" y=\"280\">{scores[i].Date:yyyy-MM-dd}</text>"));
            }
            b.Append(Series(s => s.LVAS, "blue")).Append(Series(s => s.RVAS, "red"));
            b.Append("\n<text x=\"60\" y=\"20\" fill=\"blue\">Left VAS</text><text x=\"140\" y=\"20\" fill=\"red\">Right VAS</text>\n</svg>\n");
            return b.ToString();
        }
    }
}
