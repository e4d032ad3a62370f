namespace Pelridex.VA.Models
{
    public interface IVibration
    {
        bool HasVibrator { get; }

        bool HasHaptic { get; }

        void Vibrate(long ms);

        /// <summary>
        /// A short tick acknowledging a handled swipe.
        /// </summary>
        void PanOK();

        /// <summary>
        /// Vibrates and rings when an auto-play run has its score.
        /// </summary>
        void ResultReady();
    }
}
