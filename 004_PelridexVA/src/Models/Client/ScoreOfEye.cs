using System;

namespace Pelridex.VA.Models.Client
{
    /// <summary>
    /// Using Vaser Scoring System
    /// </summary>
    public class ScoreOfEye: CurrentScore
    {
        public DateTime Date { get; set; }
        /// <summary>
        /// Left of Right eye score. True: Left, False: Right
        /// </summary>
        public bool LR { get; set; }
    }
}
