// Stand-in for Mono.Android's Android.Speech.Tts: the text-to-speech engine speaks as a printed line.
using Android.Host;

namespace Android.Speech.Tts
{
    public enum OperationResult
    {
        Success = 0,
    }

    public enum QueueMode
    {
        Flush = 0,
    }

    public class TextToSpeech : Java.Lang.Object
    {
        public interface IOnInitListener
        {
            void OnInit(OperationResult status);
        }

        /// <summary>
        /// The engine starts asynchronously and reports to the listener on the UI thread.
        /// </summary>
        public TextToSpeech(Android.Content.Context context, IOnInitListener listener)
        {
            AndroidHost.Dispatch(() => listener.OnInit(OperationResult.Success));
        }

        public OperationResult Speak(string text, QueueMode queueMode, Android.OS.Bundle @params, string utteranceId) => Speak(text);

        public OperationResult Speak(string text, QueueMode queueMode, IDictionary<string, string> @params) => Speak(text);

        /// <summary>
        /// Releases the engine; the stand-in holds nothing.
        /// </summary>
        public void Shutdown()
        {
        }

        OperationResult Speak(string text)
        {
            AndroidHost.Device("speak: " + text);
            return OperationResult.Success;
        }
    }
}
