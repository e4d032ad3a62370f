namespace Pelridex.VA.Models
{
    /// <summary>
    /// Using Vaser Scoring System
    /// </summary>
    public class CurrentScore
    {
        /// <summary>
        /// Index in the vaser chart. 0 is untestable, 1 is no light perception, betweens 2 and 19, 20 is 4/200
        /// </summary>
        public int ChartIndex { get; set; }
        /// <summary>
        /// Description of vision, such as "Good Hand Movement", "Count Fingers", etc.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// The graphic settings in the keyboard of ophthalmologists. For example  "0.8P", "6/200"
        /// </summary>
        public string Notation { get; set; }
        /// <summary>
        /// The graphic settings in the keyboard of ophthalmologists, with zero blank, for displaying inside the cell of grid control. For example  "0.8P", "6/200". Blank string if 0
        /// </summary>
        public string ScoreDisplayed { get; set; }
        /// <summary>
        /// From 0 to 20 as used in VAS system
        /// </summary>
        public int VAS { get; set; }
    }
}
