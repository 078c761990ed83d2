/*
 * Fails a record whose change indicator is present and nonzero, adding HasPendingChange.
 */
using Pritatro.RmConfigModeReadinessHelper.BusinessLogics.RecordParsers;

namespace Pritatro.RmConfigModeReadinessHelper.BusinessLogics.RecordAnalyzer
{
    internal class PendingChangeChecker : IRecordChecker
    {
        #region IRecordChecker
        public bool Check(IRecordParser recordParser)
        {
            bool isPassed = true;

            int? changeIndicator = recordParser.GetChangeIndicator();
            // Any nonzero value fails, negative ones included; null, as templates always return,
            // passes.
            if (changeIndicator != null && 0 != (int)changeIndicator)
            {
                recordParser.Record.AnalysisResult.AddFailureReason(FailureReasons.HasPendingChange, null);
                isPassed = false;
            }

            return isPassed;
        }
        #endregion
    }
}
