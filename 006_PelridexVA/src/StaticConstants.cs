using Pelridex.VA.ViewModels;

namespace Pelridex.VA
{
    /// <summary>
    /// To work around the constrain that static class can define constant member.
    /// </summary>
    public static class StaticConstants
    {
        public static readonly string[] ChartNames = new string[] { Languages.AppResources.ChartSnellen, Languages.AppResources.ChartE, Languages.AppResources.ChartLandoltC, Languages.AppResources.ChartEtdrs, Languages.AppResources.ChartEtdrsEur, Languages.AppResources.ChartHotv, Languages.AppResources.ChartPvNumbers };
    }
}
