namespace Pelridex.VA.Models
{
    /// <summary>
    /// Physical display size and optotype sizing.
    /// </summary>
    public static class FontCalculator
    {
        const decimal mmPerInch = 25.4M;

        /// <summary>
        /// Display width in mm.
        /// </summary>
        public static decimal DisplayPhysicalWidth => DeviceDisplayInfo.Instance.WidthPixels / DeviceDisplayInfo.Instance.Xdpi * mmPerInch;

        /// <summary>
        /// Display height in mm.
        /// </summary>
        public static decimal DisplayPhysicalHeight => DeviceDisplayInfo.Instance.HeightPixels / DeviceDisplayInfo.Instance.Ydpi * mmPerInch;

        /// <summary>
        /// Height of the chart screen's top and bottom bars, in device-independent units.
        /// </summary>
        public const double BarsHeight = 120;

        /// <summary>
        /// tan(5 arc-minutes): the height of a logMAR 0 optotype per unit of distance.
        /// </summary>
        static readonly double tan5ArcMinutes = Math.Tan(5 / 60d * Math.PI / 180);

        /// <summary>
        /// Optotype height in mm for a test distance in meters and a line's logMAR.
        /// </summary>
        public static decimal OptotypeHeight(decimal distance, decimal logMar) => (decimal)((double)distance * 1000 * tan5ArcMinutes * Math.Pow(10, (double)logMar));

        /// <summary>
        /// Pixels per inch: the custom PPI when set, else the display's.
        /// </summary>
        public static decimal Ppi => Settings.Instance.CustomPpi ?? DeviceDisplayInfo.Instance.Ydpi;

        /// <summary>
        /// Optotype height in device-independent units: the font size of the optotype labels.
        /// </summary>
        public static double OptotypeSize(decimal distance, decimal logMar) => (double)(OptotypeHeight(distance, logMar) / mmPerInch * Ppi / DeviceDisplayInfo.Instance.Density);

        /// <summary>
        /// Whether a row of count optotypes of a size, one optotype's width apart, fits the chart area between the bars.
        /// </summary>
        public static bool Fits(double size, int count) =>
            size * (2 * count - 1) <= (double)(DeviceDisplayInfo.Instance.WidthPixels / DeviceDisplayInfo.Instance.Density)
            && size <= (double)(DeviceDisplayInfo.Instance.HeightPixels / DeviceDisplayInfo.Instance.Density) - BarsHeight;
    }
}
