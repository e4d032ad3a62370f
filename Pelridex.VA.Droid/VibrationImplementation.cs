/*
 * Gives feedback by vibration and sound: a short buzz for PanOK, and for ResultReady a longer buzz
 * plus the default notification sound. The constructor fetches the vibrator and that ringtone once
 * and caches whether a vibrator exists and whether the API 26 effect API can be used. Vibrate does
 * nothing on a device without a vibrator. Dispose releases both Java objects.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS; // https://developer.xamarin.com/api/namespace/Android.OS/


using Pelridex.VA.Models;

using System;

namespace Pelridex.VA.Droid
{
    public class VibrationImplementation : Java.Lang.Object, IVibration
    {
        Ringtone ringtone;
        Vibrator vibrator;
        readonly bool isNewerApi26;
        readonly bool hasVibrator;
        /// <summary>
        /// Gets a value indicating whether this device has vibration support.
        /// </summary>
        /// <value><c>true </c> if vibration is available; otherwise, <c>false</c>.</value>
        public bool HasVibrator => hasVibrator;

        /// <summary>
        /// Reported as true whatever the hardware, unlike HasVibrator.
        /// </summary>
        public bool HasHaptic => true;

        public VibrationImplementation()
        {
            this.isNewerApi26 = (int)Build.VERSION.SdkInt >= 26;
            this.vibrator = Vibrator.FromContext(global::Android.App.Application.Context);
            // Read once here, so every Vibrate call uses this cached answer.
            this.hasVibrator = this.vibrator.HasVibrator;

            // The default notification sound is resolved once here and reused on every ResultReady
            // call.
            var uri = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
            ringtone = RingtoneManager.GetRingtone(Application.Context, uri);
        }

        /// <summary>
        /// Vibrate for the specified number of milliseconds.
        /// </summary>
        /// <param name="ms">Milliseconds.</param>
        public void Vibrate(long ms) // https://github.com/mono/mono-tools/blob/master/Vibration/VibrationDemo/VibrationDemo/Features/Vibrator_Basics_Tap.cs
        {
            if (this.hasVibrator)
            {
                if (this.isNewerApi26)
                {
                    // The device's default strength. CreateOneShot rejects durations that are not
                    // positive.
                    this.vibrator.Vibrate(VibrationEffect.CreateOneShot(ms, VibrationEffect.DefaultAmplitude));
                }
                else
                {
#pragma warning disable CS0618 // Type or member is obsolete
                    this.vibrator.Vibrate(ms);
#pragma warning restore CS0618 // Type or member is obsolete
                }
            }
        }

        public void PanOK()
        {
            // A 40 ms tap.
            Vibrate(40);
        }

        public void ResultReady()
        {
            // The vibration and sound requests both return at once, so the 800 ms buzz and the
            // notification sound play together.
            Vibrate(800);
            ringtone.Play();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (ringtone != null)
                    ringtone.Dispose();

                if (vibrator != null)
                    vibrator.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
