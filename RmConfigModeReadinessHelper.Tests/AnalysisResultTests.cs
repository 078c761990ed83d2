/*
 * Checks how AnalysisResult orders itself and keeps a minimum codeplug version, and how RecordList
 * and RadioResultItem turn results into sorted lists and display texts. Each test builds results
 * through AddFailureReason, either with the Result helper or directly. It then asserts on the sign
 * of a comparison, a stored string or a formatted text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Pritatro.RmConfigModeReadinessHelper.Tests
{
    /// <summary>
    /// AnalysisResult, RecordList and the texts that RadioResultItem builds from them.
    /// </summary>
    public class AnalysisResultTests
    {
        /// <summary>
        /// Builds a result that carries each given reason in order. It passes version 7.7 every
        /// time, so the codeplug reason always has a version to keep. With no reasons it returns an
        /// empty result.
        /// </summary>
        private static AnalysisResult Result(params FailureReasons[] reasons)
        {
            var result = new AnalysisResult();
            foreach (FailureReasons reason in reasons)
            {
                result.AddFailureReason(reason, new Version(7, 7));
            }
            return result;
        }

        [Fact]
        public void FewerFailuresSortFirstThenLowerFlags()
        {
            // One failure is expected to sort before two failures, whichever flags are involved.
            Assert.True(Result(FailureReasons.CodeplugVersionNotSupported).CompareTo(Result(FailureReasons.HasOngoingJob, FailureReasons.HasPendingChange)) < 0);
            // With one reason on each side, HasPendingChange is expected to sort after
            // HasOngoingJob.
            Assert.True(Result(FailureReasons.HasPendingChange).CompareTo(Result(FailureReasons.HasOngoingJob)) > 0);
            // Comparing with null must give exactly 100, not just any positive number, so changing
            // that value breaks this assertion.
            Assert.Equal(100, Result().CompareTo(null));
        }

        [Fact]
        public void MinimumVersionIsKeptOnlyForTheCodeplugReason()
        {
            // Any reason other than the codeplug one drops the 7.7 that the helper passes, so the
            // minimum stays null.
            Assert.Null(Result(FailureReasons.ModelNotSupported).MinimumSupportedCodeplugVersion);

            var result = new AnalysisResult();
            result.AddFailureReason(FailureReasons.CodeplugVersionNotSupported, new Version(1, 5, 3));
            // The version is expected as two two-digit fields: 1.5.3 becomes 01.05, and the third
            // part is dropped.
            Assert.Equal("01.05", result.MinimumSupportedCodeplugVersion);
        }

        [Fact]
        public void RecordListSortsByResultAndClampsTheUnanalysedCount()
        {
            var twice = new Record(new RadioInfo() { SerialNumber = "2" });
            twice.AnalysisResult.AddFailureReason(FailureReasons.HasOngoingJob);
            twice.AnalysisResult.AddFailureReason(FailureReasons.HasPendingChange);
            var once = new Record(new RadioInfo() { SerialNumber = "1" });
            once.AnalysisResult.AddFailureReason(FailureReasons.ModelNotSupported);

            // The input order is twice then once, and the unanalysed count is -3. The list is
            // expected to reorder by result, putting one failure before two, and to raise the
            // count to 0.
            var list = new RecordList(new List<IRecord>() { twice, once }, -3);
            Assert.Equal(new[] { "1", "2" }, list.Items.Select(r => r.Radio.SerialNumber));
            Assert.Equal(0, list.UnanalyzedRecordsCount);
            // The text is expected to start with the record type of the items, followed by the
            // count and the unanalysed count, separated by tabs.
            Assert.Equal("Radio\tCount: 2\tUnanalyzedRecordsCount: 0", list.ToString());

            // A null item list gives an empty list. Its text is the count alone, with no type and
            // no unanalysed count, even though 4 was passed.
            var empty = new RecordList(null, 4);
            Assert.Empty(empty.Items);
            Assert.Equal("Count: 0", empty.ToString());
        }

        [Fact]
        public void GridItemListsEachReasonWithItsCorrectiveAction()
        {
            var result = new AnalysisResult();
            result.AddFailureReason(FailureReasons.HasOngoingJob);
            result.AddFailureReason(FailureReasons.CodeplugVersionNotSupported, new Version(13, 2));
            // The assertions below read only the fields that are derived from the result.
            var item = new RadioResultItem("S", "M", "A", "F", "C", "T", result, "note");

            // Reasons are numbered from 1 and joined with Environment.NewLine. Here the corrective
            // texts are expected to match the failure texts word for word.
            Assert.Equal("1. There is an ongoing automation job." + Environment.NewLine + "2. The version of the radio codeplug is not supported.", item.FailureReason);
            Assert.Equal("1. There is an ongoing automation job." + Environment.NewLine + "2. The version of the radio codeplug is not supported.", item.CorrectiveAction);
            // The job pending status is Yes because HasOngoingJob was added. The radio changes
            // status is No because HasPendingChange was not added.
            Assert.Equal("Yes", item.JobPendingStatus);
            Assert.Equal("No", item.RadioChangesStatus);

            // A null result gives a single numbered Unknown in both texts, and an empty job
            // pending status instead of No.
            var unknown = new RadioResultItem("S", "M", "A", "F", "C", "T", null, null);
            Assert.Equal("1. Unknown", unknown.FailureReason);
            Assert.Equal("1. Unknown", unknown.CorrectiveAction);
            Assert.Equal(string.Empty, unknown.JobPendingStatus);
        }
    }
}
