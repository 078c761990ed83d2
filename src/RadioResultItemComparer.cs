/*
 * Orders RadioResultItem rows for a grid sort on one column, chosen by a property name and a
 * direction that are fixed when the comparer is built. Compare switches on that name, reads the
 * same string property from both items and compares the two with string.CompareTo. That call uses
 * the current thread culture, which Program.Main sets to en-US on the UI thread. Null values get a
 * fixed place: first when ascending, last otherwise. Neither field can be changed after
 * construction, so each change of column or direction needs a new comparer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Pritatro.RmConfigModeReadinessHelper
{
    /// <summary>
    /// Implements the custom comparer function for comparing RadioResultItems for each sortable field of the grid 
    /// </summary>
    class RadioResultItemComparer : IComparer<RadioResultItem>
    {
        /// <summary>
        /// Declaration of variables
        /// </summary>
        private string currSortField;
        /// <summary>
        /// Any value other than SortOrder.Ascending, including SortOrder.None, takes the descending
        /// branches in Compare.
        /// </summary>
        private SortOrder currSortOrder;

        /// <summary>
        /// constructor of custom comparer
        /// </summary>
        /// <param name="sortField">current sort field</param>
        /// <param name="sortOrder">current sort order</param>
        public RadioResultItemComparer(string sortField, SortOrder sortOrder)
        {
            // The field name is matched case-sensitively against property names such as
            // "SerialNumber", not against the DisplayName header text. Passing "Serial Number"
            // would fall to the default case and make every pair equal.
            currSortField = sortField;
            currSortOrder = sortOrder;
        }

        /// <summary>
        /// overrides base comparer method to implement custom functionality
        /// </summary>
        /// <param name="result1">first result item</param>
        /// <param name="result2">second result item</param>
        /// <returns></returns>
        public int Compare(RadioResultItem result1, RadioResultItem result2)
        {
            // The catch below rethrows the original exception unchanged. An exception from a null
            // item, for example, reaches the caller just as it would without this try.
            try
            {
                // Stays 0 unless a case assigns it, which only happens for a known field name.
                int returnValue = 0;

                /// swtich case for each field to implement comparison logic
                switch (currSortField)
                {
                    // Every case follows the same pattern. Two nulls are equal. In ascending order
                    // a null value sorts before any string, and in descending order after it. Two
                    // non-null values are compared directly. Ascending example: null against
                    // "A100" gives -1, and "A100" against null gives 1.
                    case "SerialNumber":
                        // Checked first so that two nulls return 0 in both directions. Without
                        // this check, the ascending branch would return -1 for both argument
                        // orders.
                        if ((result1.SerialNumber == null) && (result2.SerialNumber == null))
                        {
                            returnValue = 0;
                        }
                        else if (currSortOrder == SortOrder.Ascending)
                        {
                            if (result1.SerialNumber == null)
                            {
                                returnValue = -1;
                            }
                            else if (result2.SerialNumber == null)
                            {
                                returnValue = 1;
                            }
                            else
                            {
                                // CompareTo is culture-aware, not ordinal. Under en-US, "abc"
                                // sorts before "ABD", and case only decides between strings that
                                // are otherwise equal.
                                returnValue = result1.SerialNumber.CompareTo(result2.SerialNumber);
                            }
                        }
                        else
                        {
                            // The descending branch mirrors the ascending one instead of negating
                            // its result. Null goes last and the operands are swapped, so
                            // descending is the exact reverse of ascending, nulls included.
                            if (result1.SerialNumber == null)
                            {
                                returnValue = 1;
                            }
                            else if (result2.SerialNumber == null)
                            {
                                returnValue = -1;
                            }
                            else
                            {
                                // Swapping the operands reverses the order. For example, result1
                                // "S1" and result2 "S2" give a positive value here, so "S2" comes
                                // first.
                                returnValue = result2.SerialNumber.CompareTo(result1.SerialNumber);
                            }
                        }
                        break;
                    // Same rules as SerialNumber. Model numbers are compared as text, with no
                    // numeric parsing, so "M10" sorts before "M9" in ascending order.
                    case "ModelNumber":
                        if ((result1.ModelNumber == null) && (result2.ModelNumber == null))
                        {
                            returnValue = 0;
                        }
                        else if (currSortOrder == SortOrder.Ascending)
                        {
                            if (result1.ModelNumber == null)
                            {
                                returnValue = -1;
                            }
                            else if (result2.ModelNumber == null)
                            {
                                returnValue = 1;
                            }
                            else
                            {
                                returnValue = result1.ModelNumber.CompareTo(result2.ModelNumber);
                            }
                        }
                        else
                        {
                            if (result1.ModelNumber == null)
                            {
                                returnValue = 1;
                            }
                            else if (result2.ModelNumber == null)
                            {
                                returnValue = -1;
                            }
                            else
                            {
                                returnValue = result2.ModelNumber.CompareTo(result1.ModelNumber);
                            }
                        }
                        break;

                    // Same null placement. An empty alias is not null, so it goes through
                    // CompareTo and sorts before any non-empty alias in ascending order.
                    case "RadioAlias":
                        if ((result1.RadioAlias == null) && (result2.RadioAlias == null))
                        {
                            returnValue = 0;
                        }
                        else if (currSortOrder == SortOrder.Ascending)
                        {
                            if (result1.RadioAlias == null)
                            {
                                returnValue = -1;
                            }
                            else if (result2.RadioAlias == null)
                            {
                                returnValue = 1;
                            }
                            else
                            {
                                returnValue = result1.RadioAlias.CompareTo(result2.RadioAlias);
                            }
                        }
                        else
                        {
                            if (result1.RadioAlias == null)
                            {
                                returnValue = 1;
                            }
                            else if (result2.RadioAlias == null)
                            {
                                returnValue = -1;
                            }
                            else
                            {
                                returnValue = result2.RadioAlias.CompareTo(result1.RadioAlias);
                            }
                        }
                        break;

                    // Firmware versions are compared as plain strings rather than through
                    // Utility.GetVersion, so ordering goes character by character. In ascending
                    // order "10.2" sorts before "9.1" because '1' comes before '9'.
                    case "FWVersion":
                        if ((result1.FWVersion == null) && (result2.FWVersion == null))
                        {
                            returnValue = 0;
                        }
                        else if (currSortOrder == SortOrder.Ascending)
                        {
                            if (result1.FWVersion == null)
                            {
                                returnValue = -1;
                            }
                            else if (result2.FWVersion == null)
                            {
                                returnValue = 1;
                            }
                            else
                            {
                                returnValue = result1.FWVersion.CompareTo(result2.FWVersion);
                            }
                        }
                        else
                        {
                            if (result1.FWVersion == null)
                            {
                                returnValue = 1;
                            }
                            else if (result2.FWVersion == null)
                            {
                                returnValue = -1;
                            }
                            else
                            {
                                returnValue = result2.FWVersion.CompareTo(result1.FWVersion);
                            }
                        }
                        break;

                    // Codeplug versions follow the same text ordering as firmware versions. For
                    // example, "2.10" sorts before "2.9" in ascending order because '1' precedes
                    // '9' at the third character.
                    case "CurrCPVersion":
                        if ((result1.CurrCPVersion == null) && (result2.CurrCPVersion == null))
                        {
                            returnValue = 0;
                        }
                        else if (currSortOrder == SortOrder.Ascending)
                        {
                            if (result1.CurrCPVersion == null)
                            {
                                returnValue = -1;
                            }
                            else if (result2.CurrCPVersion == null)
                            {
                                returnValue = 1;
                            }
                            else
                            {
                                returnValue = result1.CurrCPVersion.CompareTo(result2.CurrCPVersion);
                            }
                        }
                        else
                        {
                            if (result1.CurrCPVersion == null)
                            {
                                returnValue = 1;
                            }
                            else if (result2.CurrCPVersion == null)
                            {
                                returnValue = -1;
                            }
                            else
                            {
                                returnValue = result2.CurrCPVersion.CompareTo(result1.CurrCPVersion);
                            }
                        }
                        break;

                    // Same null placement, so rows with a null template name group at the top when
                    // ascending and at the bottom when descending.
                    case "TemplateName":
                        if ((result1.TemplateName == null) && (result2.TemplateName == null))
                        {
                            returnValue = 0;
                        }
                        else if (currSortOrder == SortOrder.Ascending)
                        {
                            if (result1.TemplateName == null)
                            {
                                returnValue = -1;
                            }
                            else if (result2.TemplateName == null)
                            {
                                returnValue = 1;
                            }
                            else
                            {
                                returnValue = result1.TemplateName.CompareTo(result2.TemplateName);
                            }
                        }
                        else
                        {
                            if (result1.TemplateName == null)
                            {
                                returnValue = 1;
                            }
                            else if (result2.TemplateName == null)
                            {
                                returnValue = -1;
                            }
                            else
                            {
                                returnValue = result2.TemplateName.CompareTo(result1.TemplateName);
                            }
                        }
                        break;

                    // This value is Resource.Yes, Resource.No, or string.Empty when the item was
                    // built without an analysis result. The empty string is not null, so it
                    // reaches CompareTo and sorts before both texts in ascending order. The null
                    // branches apply only to items made with the parameterless constructor.
                    case "RadioChangesStatus":
                        if ((result1.RadioChangesStatus == null) && (result2.RadioChangesStatus == null))
                        {
                            returnValue = 0;
                        }
                        else if (currSortOrder == SortOrder.Ascending)
                        {
                            if (result1.RadioChangesStatus == null)
                            {
                                returnValue = -1;
                            }
                            else if (result2.RadioChangesStatus == null)
                            {
                                returnValue = 1;
                            }
                            else
                            {
                                returnValue = result1.RadioChangesStatus.CompareTo(result2.RadioChangesStatus);
                            }
                        }
                        else
                        {
                            if (result1.RadioChangesStatus == null)
                            {
                                returnValue = 1;
                            }
                            else if (result2.RadioChangesStatus == null)
                            {
                                returnValue = -1;
                            }
                            else
                            {
                                returnValue = result2.RadioChangesStatus.CompareTo(result1.RadioChangesStatus);
                            }
                        }
                        break;
                    // Takes the same three possible values as the Modified column, derived from
                    // the HasOngoingJob flag instead of HasPendingChange, and is ordered the same
                    // way.
                    case "JobPendingStatus":
                        if ((result1.JobPendingStatus == null) && (result2.JobPendingStatus == null))
                        {
                            returnValue = 0;
                        }
                        else if (currSortOrder == SortOrder.Ascending)
                        {
                            if (result1.JobPendingStatus == null)
                            {
                                returnValue = -1;
                            }
                            else if (result2.JobPendingStatus == null)
                            {
                                returnValue = 1;
                            }
                            else
                            {
                                returnValue = result1.JobPendingStatus.CompareTo(result2.JobPendingStatus);
                            }
                        }
                        else
                        {
                            if (result1.JobPendingStatus == null)
                            {
                                returnValue = 1;
                            }
                            else if (result2.JobPendingStatus == null)
                            {
                                returnValue = -1;
                            }
                            else
                            {
                                returnValue = result2.JobPendingStatus.CompareTo(result1.JobPendingStatus);
                            }
                        }
                        break;
                    // FailureReason is computed on every read, building the numbered text with
                    // resource lookups, so each comparison rebuilds it for both items. The getter
                    // returns string.Empty rather than null, so only the CompareTo branches run
                    // for this column.
                    case "FailureReason":
                        if ((result1.FailureReason == null) && (result2.FailureReason == null))
                        {
                            returnValue = 0;
                        }
                        else if (currSortOrder == SortOrder.Ascending)
                        {
                            if (result1.FailureReason == null)
                            {
                                returnValue = -1;
                            }
                            else if (result2.FailureReason == null)
                            {
                                returnValue = 1;
                            }
                            else
                            {
                                // Every non-empty value starts with "1. ", so rows are ordered
                                // mainly by the text of their first listed reason. An empty value
                                // sorts before all of them in ascending order.
                                returnValue = result1.FailureReason.CompareTo(result2.FailureReason);
                            }
                        }
                        else
                        {
                            if (result1.FailureReason == null)
                            {
                                returnValue = 1;
                            }
                            else if (result2.FailureReason == null)
                            {
                                returnValue = -1;
                            }
                            else
                            {
                                returnValue = result2.FailureReason.CompareTo(result1.FailureReason);
                            }
                        }
                        break;

                    // Like FailureReason, this is recomputed on each read and is never null. Rows
                    // compare equal here when they share the same flags and the same minimum
                    // codeplug version, since that version is embedded in the unsupported-codeplug
                    // text.
                    case "CorrectiveAction":
                        if ((result1.CorrectiveAction == null) && (result2.CorrectiveAction == null))
                        {
                            returnValue = 0;
                        }
                        else if (currSortOrder == SortOrder.Ascending)
                        {
                            if (result1.CorrectiveAction == null)
                            {
                                returnValue = -1;
                            }
                            else if (result2.CorrectiveAction == null)
                            {
                                returnValue = 1;
                            }
                            else
                            {
                                returnValue = result1.CorrectiveAction.CompareTo(result2.CorrectiveAction);
                            }
                        }
                        else
                        {
                            if (result1.CorrectiveAction == null)
                            {
                                returnValue = 1;
                            }
                            else if (result2.CorrectiveAction == null)
                            {
                                returnValue = -1;
                            }
                            else
                            {
                                returnValue = result2.CorrectiveAction.CompareTo(result1.CorrectiveAction);
                            }
                        }
                        break;


                    // Comments are stored exactly as passed to the constructor, so null is
                    // possible. The null placement rules decide whether rows without comments go
                    // first or last.
                    case "Comments":
                        if ((result1.Comments == null) && (result2.Comments == null))
                        {
                            returnValue = 0;
                        }
                        else if (currSortOrder == SortOrder.Ascending)
                        {
                            if (result1.Comments == null)
                            {
                                returnValue = -1;
                            }
                            else if (result2.Comments == null)
                            {
                                returnValue = 1;
                            }
                            else
                            {
                                returnValue = result1.Comments.CompareTo(result2.Comments);
                            }
                        }
                        else
                        {
                            if (result1.Comments == null)
                            {
                                returnValue = 1;
                            }
                            else if (result2.Comments == null)
                            {
                                returnValue = -1;
                            }
                            else
                            {
                                returnValue = result2.Comments.CompareTo(result1.Comments);
                            }
                        }
                        break;

                    // Unknown field names leave returnValue at 0, so the comparer reports every
                    // pair as equal and does not order rows by any column.
                    default: // no need for default
                        break;
                }

                // return result
                return returnValue;
            }
            catch
            {
                // rethrow exception
                throw;
            }
        }
    }
}
