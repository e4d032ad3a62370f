namespace Pelridex.VA.Models
{
    /// <summary>
    /// The display figures that the platform reports, on which the chart sizes rest.
    /// </summary>
    public class DeviceDisplayInfo
    {
        public static DeviceDisplayInfo Instance { get; } = new DeviceDisplayInfo();

        public void Init(decimal density, decimal scaledDensity, int widthPixels, int heightPixels, decimal xdpi, decimal ydpi, int densityDpi)
        {
            Density = density;
            ScaledDensity = scaledDensity;
            WidthPixels = widthPixels;
            HeightPixels = heightPixels;
            Xdpi = xdpi;
            Ydpi = ydpi;
            DensityDpi = densityDpi;
        }

        /// <summary>
        /// Pixels per device-independent unit.
        /// </summary>
        public decimal Density { get; private set; } = 1;

        public decimal ScaledDensity { get; private set; } = 1;

        public int WidthPixels { get; private set; }

        public int HeightPixels { get; private set; }

        /// <summary>
        /// Physical pixels per inch along the width.
        /// </summary>
        public decimal Xdpi { get; private set; } = 160;

        /// <summary>
        /// Physical pixels per inch along the height.
        /// </summary>
        public decimal Ydpi { get; private set; } = 160;

        public int DensityDpi { get; private set; }
    }
}
