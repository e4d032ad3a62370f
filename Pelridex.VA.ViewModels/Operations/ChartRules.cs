using Pelridex.VA.Languages;
using Pelridex.VA.Models;

namespace Pelridex.VA.Operations
{
    /// <summary>
    /// Where an E or a Landolt C points, or where a swipe goes; the value is the optotype label's rotation in degrees.
    /// </summary>
    public enum Direction
    {
        Right = 0,
        Down = 90,
        Left = 180,
        Up = 270
    }

    /// <summary>
    /// One optotype: its text in the chart's font, its rotation, and the word the voice hint speaks.
    /// </summary>
    public record Optotype(string Text, Direction Rotation, string Spoken);

    /// <summary>
    /// The optotypes of the charts by StaticConstants.ChartNames index, the lines, and the score of a line.
    /// </summary>
    public static class ChartRules
    {
        /// <summary>
        /// The letters and digits of the charts that show them as they are.
        /// </summary>
        static readonly string[] letters = { "CDEFLOPTZ", null, null, "CDHKNORSVZ", "CDEFHKNPRUVZ", "HOTV", "0123456789" };

        /// <summary>
        /// The preferred numbers (R10 series) that charts print their sizes in, one decade.
        /// </summary>
        static readonly decimal[] r10 = { 1M, 1.25M, 1.6M, 2M, 2.5M, 3.2M, 4M, 5M, 6.3M, 8M };

        /// <summary>
        /// The lines in logMAR, from 1.0 (20/200) down to -0.3 (20/10); a line's index here is its CurrentScore.ChartIndex.
        /// </summary>
        public static readonly decimal[] Lines = Enumerable.Range(0, 14).Select(i => (10 - i) / 10M).ToArray();

        /// <summary>
        /// E and Landolt C: one glyph turned four ways, answered by the direction it points.
        /// </summary>
        public static bool IsDirectional(int chartIndex) => chartIndex == 1 || chartIndex == 2;

        /// <summary>
        /// The optotypes of a chart. The E chart shows the Sloan font's E, or with eShort the short E that the font keeps as "e".
        /// </summary>
        public static Optotype[] OptotypesOf(int chartIndex, bool eShort)
        {
            if (IsDirectional(chartIndex))
            {
                var text = chartIndex == 2 ? "C" : eShort ? "e" : "E";
                return Enum.GetValues<Direction>().Select(d => new Optotype(text, d, DirectionWord(d))).ToArray();
            }

            if (chartIndex == 7)
            {
                // The symbols font draws these letters as pictures.
                return new[]
                {
                    new Optotype("a", Direction.Right, AppResources.SymbolApple),
                    new Optotype("c", Direction.Right, AppResources.SymbolCircle),
                    new Optotype("h", Direction.Right, AppResources.SymbolHouse),
                    new Optotype("s", Direction.Right, AppResources.SymbolSquare)
                };
            }

            return letters[chartIndex].Select(c => new Optotype(c.ToString(), Direction.Right, c.ToString())).ToArray();
        }

        static string DirectionWord(Direction direction) => direction switch
        {
            Direction.Right => AppResources.Right,
            Direction.Down => AppResources.Down,
            Direction.Left => AppResources.Left,
            _ => AppResources.Up
        };

        /// <summary>
        /// The lines whose optotype fits the chart area at a distance in meters, largest first; the smallest line when none fits.
        /// </summary>
        public static decimal[] LinesThatFit(decimal distance)
        {
            var lines = Lines.Where(l => FontCalculator.Fits(FontCalculator.OptotypeSize(distance, l), 1)).ToArray();
            return lines.Length > 0 ? lines : new[] { Lines[^1] };
        }

        /// <summary>
        /// The score of a line in a result format.
        /// </summary>
        public static CurrentScore Score(decimal logMar, MeasurementUnits unit)
        {
            var tenths = (int)(logMar * 10);
            string[] formats = { AppResources.ResultFormat1, AppResources.ResultFormat2, AppResources.ResultFormat3, AppResources.ResultFormat4, AppResources.ResultFormat5, AppResources.ResultFormat6, "VAS" };
            return new CurrentScore
            {
                ChartIndex = Array.IndexOf(Lines, logMar),
                Description = tenths <= 3 ? AppResources.VisionNormal : tenths == 4 ? AppResources.VisionMildLoss : AppResources.VisionModerateLoss,
                Notation = formats[(int)unit],
                ScoreDisplayed = Notate(logMar, unit),
                VAS = Vas(logMar)
            };
        }

        /// <summary>
        /// VAS = 100 - 50 × logMAR.
        /// </summary>
        public static int Vas(decimal logMar) => (int)Math.Round(100 - 50 * logMar, MidpointRounding.AwayFromZero);

        /// <summary>
        /// A line in a result format, as charts print it: e.g. 0.5, 20/40, 6/12, 4/8, 0.3, 2 (MAR) or 85 (VAS).
        /// </summary>
        public static string Notate(decimal logMar, MeasurementUnits unit)
        {
            var tenths = (int)(logMar * 10);
            return unit switch
            {
                MeasurementUnits.Decimal => $"{Preferred(-tenths):0.0##}",
                // 20 and 4 are 10^1.3 and 10^0.6 in the series; 6 is not, so 6/x is 6 over the decimal, to two figures.
                MeasurementUnits.Snellen20 => $"20/{Preferred(tenths + 13):0.#}",
                MeasurementUnits.Snellen6 => $"6/{TwoFigures(6 / Preferred(-tenths)):0.#}",
                MeasurementUnits.Snellen4 => $"4/{Preferred(tenths + 6):0.#}",
                MeasurementUnits.LogMar => $"{logMar:0.0}",
                MeasurementUnits.Mar => $"{Preferred(tenths):0.##}",
                _ => Vas(logMar).ToString()
            };
        }

        /// <summary>
        /// The preferred number for 10^(tenths / 10).
        /// </summary>
        static decimal Preferred(int tenths)
        {
            var decade = (int)Math.Floor(tenths / 10d);
            return r10[tenths - decade * 10] * (decimal)Math.Pow(10, decade);
        }

        static decimal TwoFigures(decimal value) => Math.Round(value, value >= 10 ? 0 : 1, MidpointRounding.AwayFromZero);
    }
}
