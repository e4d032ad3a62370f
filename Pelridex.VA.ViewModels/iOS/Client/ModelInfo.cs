namespace Pelridex.VA.iOS.Client
{
    public class ModelInfo
    {
        public string Chip { get; set; }

        public string Model { get; set; }

        public decimal PPI { get; set; }

        /// <summary>
        /// The Apple Web link receiving search string of model.
        /// </summary>
        public string SpecUrl { get; set; }
    }
}
