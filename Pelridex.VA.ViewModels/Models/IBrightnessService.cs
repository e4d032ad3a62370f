namespace Pelridex.VA.Models
{
    public interface IBrightnessService
    {
        /// <summary>
        /// Sets the screen brightness of the app.
        /// </summary>
        /// <param name="brightness">A value between 0.0 and 1.0</param>
        void SetBrightness(float brightness);
    }
}
