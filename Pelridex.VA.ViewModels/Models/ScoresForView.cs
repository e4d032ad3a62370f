namespace Pelridex.VA.Models
{
    public class ScoresForView: ScoresOfEyes
    {
        /// <summary>
        /// IsRecent is set if any of LScore and RScore is not null
        /// </summary>
        public bool IsRecent { get; set; }
        public int? LDelta { get; set; }
        public int? RDelta { get; set; }
    }
}
