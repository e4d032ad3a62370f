namespace Pelridex.VA.Models
{
    /// <summary>
    /// A mediating class between entity ScoresData and the data grid for display(Created as entity ScoresData is a flat structure that doesn't explicitly have expressions of left and right, and we need these expressions.). Fields of this should always be equal or less than fields in ScoresData. If not, there is a mistake somewhere.
    /// </summary>
    public class ScoresOfPatient
    {
        public ScoresForView[] AllScores { get; set; }

        public string Name { get; set; }
    }
}
