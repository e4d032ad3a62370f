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
    }
}
