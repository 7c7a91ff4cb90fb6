/*
 * Picks logbook entries out of a task instance's log. The entries are narrowed by asset and
 * procedure, then sorted by question order. The method then returns either all of them or one
 * record row of the grid entry at a given position. The row is sorted again before it is returned.
 */
using System.Linq;
using System.Collections.Generic;

using PELRETO.FENVAREN.WorkOrders.Data;
using PELRETO.FENVAREN.Scheduling.Data;
using PELRETO.FENVAREN.Logbook;

namespace AndroidFENVAREN.Services.Tasks
{
    public static class LogbookEntryFinder
    {
        public static IList<Entry> FindEntries (PELRETO.FENVAREN.Scheduling.TaskInstance taskInstance, LogbookEntryLocation location)
        {
            IList<Entry> foundEntries;

			List<Entry> entries = taskInstance.Log.ToList();
            // A zero or negative ID means no filter. An entry's item ID comes from its Answer, or
            // from the entry as a GridEntry when it has no answer. Entries with neither give null
            // and are dropped.
            if (location.AssetId > 0) {
                entries = entries.Where (l => (l.Answer != null ? l.Answer.ItemID : (l as GridEntry)?.ItemID) == location.AssetId).ToList();
            }

            if (location.ProcedureId > 0) {
                entries = entries.Where (l => (l.Answer != null ? l.Answer.ProcedureID : (l as GridEntry)?.ProcedureID) == location.ProcedureId).ToList();
            }

            //Sort to be safe
            entries = entries.OrderBy (e => e.Question.SortOrder).ToList();

            // Position indexes the filtered, sorted list, so it must come from the same filters.
            // The bundle default of -1 returns all entries. A SubPosition of 0 picks the last
            // record. A SubPosition of n picks Records[n-1], so 2 gives Records[1].
            if (location.Position >= 0) {
                GridEntry gridEntry = entries[location.Position] as GridEntry;
                if (location.SubPosition == 0) {
                    foundEntries = gridEntry.Records.Last();
                } else {
                    foundEntries = gridEntry.Records[location.SubPosition - 1];
                }
            } else {
                foundEntries = entries;
            }

            // The chosen row is sorted as well, since record rows are not sorted above.
            return foundEntries.OrderBy (e => e.Question.SortOrder).ToList();
        }
    }
}
