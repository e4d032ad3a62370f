using Pelridex.VA.Models;
using SQLite;
namespace Pelridex.VA.DB
{
    public class MyScoresOfEyes : ScoresOfEyes
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        /// <summary>
        /// Name of the person to whom the records belong.
        /// </summary>
        public string Name { get; set; }
    }
}
