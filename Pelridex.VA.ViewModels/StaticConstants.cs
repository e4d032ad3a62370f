/*
 * Holds the display names of the eye charts, taken from the language resources into one shared
 * array.
 */
namespace Pelridex.VA
{
    public static class StaticConstants
    {
        /// <summary>
        /// The eight strings are read once, when the class is first initialized, in whatever
        /// culture is current at that moment.
        /// </summary>
        public static readonly string[] ChartNames = [Pelridex.VA.Languages.AppResources.ChartSnellen, Pelridex.VA.Languages.AppResources.ChartE
            , Pelridex.VA.Languages.AppResources.ChartLandoltC, Pelridex.VA.Languages.AppResources.ChartEtdrs, Pelridex.VA.Languages.AppResources.ChartEtdrsEur
        , Pelridex.VA.Languages.AppResources.ChartHotv, Pelridex.VA.Languages.AppResources.ChartPvNumbers, Pelridex.VA.Languages.AppResources.ChartSymbols];
    }
}
