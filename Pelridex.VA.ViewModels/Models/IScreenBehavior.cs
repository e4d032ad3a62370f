namespace Pelridex.VA.Models
{
    public interface IScreenBehavior
    {
        /// <summary>
        /// Keeps the screen on while the app shows.
        /// </summary>
        void KeepOn();
    }
}
