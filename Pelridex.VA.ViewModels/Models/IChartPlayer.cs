namespace Pelridex.VA.Models
{
    /// <summary>
    /// The chart that the app pauses when it goes to sleep.
    /// </summary>
    public interface IChartPlayer
    {
        void PausePlay();
    }
}
