namespace Pelridex.VA.Models
{
    /// <summary>
    /// The result formats, in the order of AppResources.ResultFormat1 to ResultFormat7.
    /// </summary>
    public enum MeasurementUnits
    {
        Decimal,
        Snellen20,
        Snellen6,
        Snellen4,
        LogMar,
        Mar,
        Vas
    }
}
