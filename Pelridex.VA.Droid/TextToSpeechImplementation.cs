/*
 * Speaks text through Android's TextToSpeech engine, created on the first Speak call with this
 * object as its init listener. That first call only stores the text and starts the engine, and
 * OnInit speaks it once the engine reports success, so text sent when init fails is not spoken.
 * Later calls speak at once. Flush mode drops anything still queued.
 */
using Android.Content;
using Android.Speech.Tts;

using Pelridex.VA.Models;

using System;

namespace Pelridex.VA.Droid
{
    public sealed class TextToSpeechImplementation : Java.Lang.Object, ITextToSpeech, TextToSpeech.IOnInitListener
    {
        readonly bool isNewerApi;
        TextToSpeech speaker;
        string toSpeak;

        public TextToSpeechImplementation()
        {
            // API 21 and later use the Speak overload taking a Bundle and an utterance id; older
            // versions use the three-argument one.
            this.isNewerApi = (int)Android.OS.Build.VERSION.SdkInt >= 21;
        }

        public void Speak(string text)
        {
            // Stored before the engine check so OnInit can read the text once the engine is ready.
            this.toSpeak = text;

            if (this.speaker == null)
            {
                this.speaker = new TextToSpeech(MainActivity.Instance, this);
                return;
            }

            if (isNewerApi)
            {
                speaker.Speak(this.toSpeak, QueueMode.Flush, null, null);
            }
            else
            {
                speaker.Speak(this.toSpeak, QueueMode.Flush, null);
            }
        }

        public void OnInit(OperationResult status)
        {
            if (status == OperationResult.Success)
            {
                if (isNewerApi)
                {
                    speaker.Speak(this.toSpeak, QueueMode.Flush, null, null);
                }
                else
                {
                    speaker.Speak(this.toSpeak, QueueMode.Flush, null);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.speaker != null)
                {
                    // Shutdown releases the engine before the wrapper is disposed, and nulling the
                    // field lets a later Speak build a new engine.
                    this.speaker.Shutdown();
                    this.speaker.Dispose();
                    this.speaker = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
