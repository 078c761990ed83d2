/*
 * Holds analysed records sorted by their AnalysisResult, together with the number of records that
 * could not be analysed. The constructor does all the work once: Items and UnanalyzedRecordsCount
 * are read-only afterwards, and Count is derived from Items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pritatro.RmConfigModeReadinessHelper.Diagnostics;

namespace Pritatro.RmConfigModeReadinessHelper
{
    [Serializable()]
    class RecordList : IRecordList
    {
        public List<IRecord> Items { get; }

        public int Count
        {
            get
            {
                return Items != null ? Items.Count : 0;
            }
        }

        public int UnanalyzedRecordsCount { get; }


        public RecordList(List<IRecord> records, int unanalyzedRecordsCount)
        {
            // Sorts by radio status
            if (records != null)
            {
                try
                {
                        // OrderBy uses the default comparer, so AnalysisResult.CompareTo puts
                        // records with fewer failures first and breaks ties by the lower
                        // FailureReason value. The sort is stable, and ToList runs it here so that
                        // any comparison exception is caught below.
                        Items = records.OrderBy(r => r.AnalysisResult).ToList();
                }
                catch (Exception ex)
                {
                    ExceptionReceiver.Receive(new GenericException(GenericErrorCodes.SortIssue, "RecordList", ex));
                    // On a sort failure, Items is the caller's own list in its given order, not a
                    // copy.
                    Items = records;
                }

            }
            else
            {
                Items = new List<IRecord>();
            }

            // Sets unanalyzed records to 0 if not set.
            if (unanalyzedRecordsCount < 0)
            {
                unanalyzedRecordsCount = 0;
            }
            UnanalyzedRecordsCount = unanalyzedRecordsCount;
        }

        /// <summary>
        /// Displays the record list as a string.
        /// </summary>
        /// <returns>Record List as a string</returns>
        public override string ToString()
        {
            try
            {
                // N0 formats with the current culture; for example, 1234 becomes "1,234" under
                // en-US. The record type is taken from the first item only.
                return (Count > 0) ? String.Format("{0}\tCount: {1}\tUnanalyzedRecordsCount: {2}",
                             Items[0].Type, Count.ToString("N0"), UnanalyzedRecordsCount.ToString("N0"))
                             : "Count: " + Count.ToString("N0");

            }
            catch (Exception ex)
            {
                ExceptionReceiver.Receive(new GenericException(GenericErrorCodes.ArgumentFormatIsWrong, "RecordList", ex));
                return String.Empty;
            }
        }
    }
}
