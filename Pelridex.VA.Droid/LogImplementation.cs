/*
 * Writes messages to the Android system log at error, info or warning level, all under one fixed
 * tag.
 */
using Android.Util;

using Pelridex.VA.Models;

namespace Pelridex.VA.Droid
{
    public class LogImplementation : IDeviceLog
    {
        const string TAG = "Pelridex.VA.Activity";
        public void Error(string s)
        {
            Log.Error(TAG, s);
        }

        public void Info(string s)
        {
            Log.Info(TAG, s);
        }

        public void Warn(string s)
        {
            Log.Warn(TAG, s);
        }
    }
}
