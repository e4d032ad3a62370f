/*
 * Speech contract that Android fills with TextToSpeechImplementation through DependencyService.
 */
namespace Pelridex.VA.Models
{
    public interface ITextToSpeech
    {
        void Speak(string text);
    }
}
