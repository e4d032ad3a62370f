namespace Pelridex.VA.Droid
{
    /// <summary>
    /// The main activity that a single-chart app derives, giving its product type. It stays a MainActivity,
    /// which the screen services require of the current activity.
    /// </summary>
    public abstract class MainActivityBase : MainActivity
    {
    }
}
