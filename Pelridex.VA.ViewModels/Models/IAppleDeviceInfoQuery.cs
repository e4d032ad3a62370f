/*
 * Contract whose GetModelId returns a device model identifier as a string.
 */
namespace Pelridex.VA.Models
{
    public interface IAppleDeviceInfoQuery
    {
        string GetModelId();
    }
}
