/*
 * Stores per-person, per-day eye test scores in a local SQLite database and reads them back. The
 * static constructor opens the database file, creates the table and keeps one table query that the
 * read methods share. SaveAsync merges one eye's result into the row for that name and calendar
 * day, so a single row can hold both eyes.
 */
using Pelridex.VA.Models;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Pelridex.VA.DB
{
    public static class ScoresDb
    {
        static readonly SQLiteAsyncConnection database;
        static readonly AsyncTableQuery<MyScoresOfEyes> scoreTable;

        /// <summary>
        /// Wait blocks until the table exists, so no query below can run before it.
        /// </summary>
        static ScoresDb()
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PelridexVA.db3");
            database = new SQLiteAsyncConnection(path, true);
            database.CreateTableAsync<MyScoresOfEyes>().Wait();
            scoreTable = database.Table<MyScoresOfEyes>();
        }

        /// <summary>
        /// Its body is empty, so calling it only forces the static constructor to open the database
        /// early.
        /// </summary>
        public static void Init()
        {
        }

        public static async Task<MyScoresOfEyes> SaveAsync(string name, ScoreOfEye scoreOfEye)
        {
            // A null name is stored as an empty string, so a later save for the same day finds
            // that row.
            if (name == null)
                name = string.Empty;
            // Only the date part is matched. For example, a right-eye save at 9:00 and a left-eye
            // save at 15:00 on the same day for one name share a row.
            var existing = await GetExistingAsync(name, scoreOfEye.Date.Date).ConfigureAwait(false);
            if (existing is null)
            {
                var newOne = new MyScoresOfEyes
                {
                    Name = name,
                    ChartIndex = scoreOfEye.ChartIndex,
                    Date = scoreOfEye.Date.Date,
                    Notation = scoreOfEye.Notation
                };
                // When LR is true, the right-eye fields are filled; otherwise the left-eye fields
                // are. On a new row, the other eye's fields stay unset.
                if (scoreOfEye.LR)
                {
                    newOne.RScoreDisplayed = scoreOfEye.ScoreDisplayed;
                    newOne.RVAS = scoreOfEye.VAS;
                }
                else
                {
                    newOne.LScoreDisplayed = scoreOfEye.ScoreDisplayed;
                    newOne.LVAS = scoreOfEye.VAS;
                }
                await database.InsertAsync(newOne).ConfigureAwait(false);
                return newOne;
            }
            else
            {
                // Only the chosen eye's fields are replaced, so the other eye's earlier values
                // survive. Date, chart and notation take the latest save.
                existing.Date = scoreOfEye.Date.Date;
                existing.ChartIndex = scoreOfEye.ChartIndex;
                existing.Notation = scoreOfEye.Notation;
                if (scoreOfEye.LR)
                {
                    existing.RScoreDisplayed = scoreOfEye.ScoreDisplayed;
                    existing.RVAS = scoreOfEye.VAS;
                }
                else
                {
                    existing.LScoreDisplayed = scoreOfEye.ScoreDisplayed;
                    existing.LVAS = scoreOfEye.VAS;
                }
                await database.UpdateAsync(existing).ConfigureAwait(false);
                return existing;
            }
        }

        public static async Task<MyScoresOfEyes[]> LoadAsync(string name)
        {
            // The name comparison is exact, so names that differ only in case load separate
            // histories. Rows come oldest first.
            return await scoreTable.Where(d => d.Name == name).OrderBy(k => k.Date).ToArrayAsync().ConfigureAwait(false);
        }

        public static async Task<MyScoresOfEyes> GetExistingAsync(string name, DateTime dt)
        {
            var day = dt.Date;
            return await scoreTable.Where(d => d.Name == name && d.Date == day).FirstOrDefaultAsync().ConfigureAwait(false);
        }

        public static async Task<IList<string>> GetNamesAsync()
        {
            // Every row is loaded and duplicates are removed in memory. Sorting first keeps the
            // distinct names in alphabetical order.
            var scoreQuery = await scoreTable.OrderBy(d => d.Name).ToListAsync().ConfigureAwait(false);
            return scoreQuery.Select(d => d.Name).Distinct().ToList();
        }

        public static async Task<int> ClearScoresAsync()
        {
            return await database.DeleteAllAsync<MyScoresOfEyes>().ConfigureAwait(false);
        }

        public static async Task<int> ClearScoresAsync(string name)
        {
            // Deletes only this person's rows and returns the number of rows removed.
            return await database.ExecuteAsync("delete from MyScoresOfEyes where Name=?", name).ConfigureAwait(false);
        }

        /// <summary>
        /// scoreCollection Name may be case-insensitively same, but case senstively different. E.g. C and c. We don't want c to be considered a new name, but just a difference in casing, so this func detects any existing name which differs in casing.
        /// </summary>
        /// <returns>The existing names equal to name when casing is ignored, or null if there is none.</returns>
        public static async Task<List<string>> NameExistsInDifferentCasing(string name)
        {
            // An identical name also counts as a match. The method returns null, not an empty
            // list, when nothing matches.
            var names = (await GetNamesAsync().ConfigureAwait(false)).Where(d => string.Equals(d, name, StringComparison.OrdinalIgnoreCase)).ToList();
            if (names.Count == 0)
                return null;
            else
                return names;
        }
    }
}
