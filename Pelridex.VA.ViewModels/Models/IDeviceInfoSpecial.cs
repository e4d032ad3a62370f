namespace Pelridex.VA.Models
{
    /// <summary>
    /// Device information that MAUI's DeviceInfo doesn't give.
    /// </summary>
    public interface IDeviceInfoSpecial
    {
        string Model { get; }

        /// <summary>
        /// Such as "iPhone10,3"; null where the platform has none.
        /// </summary>
        string ModelIdentifier { get; }

        string LanguageCode { get; }
    }
}
