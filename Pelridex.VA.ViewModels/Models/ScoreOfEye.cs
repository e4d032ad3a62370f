using System;

namespace Pelridex.VA.Models
{
    /// <summary>
    /// Using Vaser Scoring System
    /// </summary>
    public class ScoreOfEye: CurrentScore
    {
        public DateTime Date { get; set; }
        /// <summary>
        /// Left or Right eye score. True: Right, False: Left
        /// </summary>
        public bool LR { get; set; }
    }
}
