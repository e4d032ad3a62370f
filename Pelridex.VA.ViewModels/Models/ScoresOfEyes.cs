using System;

namespace Pelridex.VA.Models
{
    public class ScoresOfEyes
    {
        /// <summary>
        /// Index in the vaser chart. 0 is untestable, 1 is no light perception, betweens 2 and 19, 20 is 4/200
        /// </summary>
        public int? ChartIndex { get; set; }
        public DateTime Date { get; set; }
        /// <summary>
        ///The graphic settings in the keyboard of ophthalmologists, with zero blank, for displaying inside the cell of grid control. But this is set by LScore, NOT a database column.
        /// </summary>
        public string LScoreDisplayed { get; set; }
        /// <summary>
        /// From 0 to 20 as used in VAS system
        /// </summary>
        public int? LVAS { get; set; }
        /// <summary>
        /// The graphic settings in the keyboard of ophthalmologists. For example  "0.8P", "6/200"
        /// </summary>
        public string Notation { get; set; }
        /// <summary>
        ///The graphic settings in the keyboard of ophthalmologists, with zero blank, for displaying inside the cell of grid control. But this is set by RScore, NOT a database column.
        /// </summary>
        public string RScoreDisplayed { get; set; }
        /// <summary>
        /// From 0 to 20 as used in VAS system
        /// </summary>
        public int? RVAS { get; set; }

    }
}
