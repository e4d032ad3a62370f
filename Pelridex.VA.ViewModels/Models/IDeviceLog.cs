/*
 * Logging contract with three levels, filled on Android by LogImplementation.
 */
namespace Pelridex.VA.Models
{
    public interface IDeviceLog
    {
        void Error(string s);

        void Info(string s);

        void Warn(string s);
    }
}
