namespace Pelridex.VA.Operations
{
    /// <summary>
    /// The app's product type: all charts, or the one chart of a single-chart app, whose value is its chart index.
    /// </summary>
    public static class ProductTypes
    {
        public const int Optotype = -1;
        public const int Snellen = 0;
        public const int E = 1;
        public const int LandoltC = 2;
        public const int Etdrs = 3;
    }
}
