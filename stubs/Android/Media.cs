// Stand-in for Mono.Android's Android.Media and Android.Net.Uri: the notification sound.
using Android.Host;

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        internal string Text { get; init; }

        public override string ToString() => Text;
    }
}

namespace Android.Media
{
    public enum RingtoneType
    {
        Notification = 2,
    }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) => new() { Text = "content://settings/system/" + type.ToString().ToLowerInvariant() + "_sound" };

        /// <summary>
        /// Ignores context and uri; Android loads the ringtone the uri names.
        /// </summary>
        public static Ringtone GetRingtone(Android.Content.Context context, Android.Net.Uri uri) => new();
    }

    public class Ringtone : Java.Lang.Object
    {
        public void Play() => AndroidHost.Device("ring");
    }
}
