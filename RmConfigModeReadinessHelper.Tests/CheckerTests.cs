/*
 * Exercises each checker of the Analyze job on a single record parser, then runs
 * BusinessLogic.Analyze over whole radio and template lists. A checker returns false on failure
 * and records a FailureReasons flag on the parser's record. The model number checker also sets
 * ProductFamilyCalculatedFromModelNumber, which the codeplug version checker reads. The codeplug
 * tests set that family by hand, so each checker is tested on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pritatro.RmConfigModeReadinessHelper.BusinessLogics;
using Pritatro.RmConfigModeReadinessHelper.BusinessLogics.RecordAnalyzer;
using Pritatro.RmConfigModeReadinessHelper.BusinessLogics.RecordParsers;
using Xunit;

namespace Pritatro.RmConfigModeReadinessHelper.Tests
{
    /// <summary>
    /// The checkers that the Analyze job runs, and Analyzer through BusinessLogic.
    /// </summary>
    public class CheckerTests
    {
        private const string MatrixModel = "H55QDH9JA7AN";

        /// <summary>
        /// Wraps the radio in a new Record, so each parser starts with an empty AnalysisResult.
        /// </summary>
        private static IRecordParser Parser(RadioInfo radio)
        {
            return new Record(radio).CreateParser();
        }

        [Fact]
        public void OngoingJobFailsAndFinishedOrMissingJobPasses()
        {
            var checker = new JobStatusChecker();
            // A transferred job counts as still ongoing. A performed job and an unset status both
            // pass.
            IRecordParser running = Parser(new RadioInfo() { LastJobStatus = JobStatus.JOB_STATUS_TRANSFERRED_50 });
            Assert.False(checker.Check(running));
            Assert.Equal(FailureReasons.HasOngoingJob, running.Record.AnalysisResult.FailureReason);

            Assert.True(checker.Check(Parser(new RadioInfo() { LastJobStatus = JobStatus.JOB_STATUS_PERFORMED })));
            Assert.True(checker.Check(Parser(new RadioInfo())));
        }

        [Fact]
        public void NonzeroChangeIndicatorFails()
        {
            var checker = new PendingChangeChecker();
            // Any nonzero indicator, here 2, is expected to fail. Zero and an unset indicator
            // pass.
            IRecordParser changed = Parser(new RadioInfo() { WorkingCodeplugChangeIndicator = 2 });
            Assert.False(checker.Check(changed));
            Assert.Equal(FailureReasons.HasPendingChange, changed.Record.AnalysisResult.FailureReason);

            Assert.True(checker.Check(Parser(new RadioInfo() { WorkingCodeplugChangeIndicator = 0 })));
            Assert.True(checker.Check(Parser(new RadioInfo())));
        }

        [Fact]
        public void ModelNumberDecidesTheFamily()
        {
            var checker = new ModelNumberChecker();

            IRecordParser matching = Parser(new RadioInfo() { ModelNumber = MatrixModel, CurrentProductFamily = ProductFamily.Matrix });
            Assert.True(checker.Check(matching));
            // When the reported family fits the model number, that family is kept as the
            // calculated one.
            Assert.Equal(ProductFamily.Matrix, matching.ProductFamilyCalculatedFromModelNumber);

            // The reported family does not fit the model number: the family is searched for.
            IRecordParser fallback = Parser(new RadioInfo() { ModelNumber = "M28URS9PW1AN", CurrentProductFamily = ProductFamily.APX });
            Assert.True(checker.Check(fallback));
            Assert.Equal(ProductFamily.Paradise, fallback.ProductFamilyCalculatedFromModelNumber);

            IRecordParser unknown = Parser(new RadioInfo() { ModelNumber = "XYZ" });
            Assert.False(checker.Check(unknown));
            Assert.Equal(ProductFamily.None, unknown.ProductFamilyCalculatedFromModelNumber);
            Assert.Equal(FailureReasons.ModelNotSupported, unknown.Record.AnalysisResult.FailureReason);

            // With no model number the check passes and the calculated family stays null rather
            // than None, so a missing model number is not a failure.
            IRecordParser empty = Parser(new RadioInfo() { CurrentProductFamily = ProductFamily.Matrix });
            Assert.True(checker.Check(empty));
            Assert.Null(empty.ProductFamilyCalculatedFromModelNumber);
        }

        [Fact]
        public void CodeplugVersionMustReachItsFamilyMinimum()
        {
            var checker = new ModelCodeplugVersionChecker();

            // R13.01 is one step below the Matrix minimum that this test expects. That minimum,
            // 13.02, is recorded in its two-digit form.
            IRecordParser below = Parser(new RadioInfo() { CurrentCodeplugVersion = "R13.01" });
            below.ProductFamilyCalculatedFromModelNumber = ProductFamily.Matrix;
            Assert.False(checker.Check(below));
            Assert.Equal(FailureReasons.CodeplugVersionNotSupported, below.Record.AnalysisResult.FailureReason);
            Assert.Equal("13.02", below.Record.AnalysisResult.MinimumSupportedCodeplugVersion);

            // A version exactly at the minimum passes.
            IRecordParser atMinimum = Parser(new RadioInfo() { CurrentCodeplugVersion = "R13.02" });
            atMinimum.ProductFamilyCalculatedFromModelNumber = ProductFamily.Matrix;
            Assert.True(checker.Check(atMinimum));

            // A family with no minimum, here APX, fails as an unsupported model rather than as a
            // version problem, and no minimum version is recorded.
            IRecordParser noMinimum = Parser(new RadioInfo() { CurrentCodeplugVersion = "R13.02" });
            noMinimum.ProductFamilyCalculatedFromModelNumber = ProductFamily.APX;
            Assert.False(checker.Check(noMinimum));
            Assert.Equal(FailureReasons.ModelNotSupported, noMinimum.Record.AnalysisResult.FailureReason);
            Assert.Null(noMinimum.Record.AnalysisResult.MinimumSupportedCodeplugVersion);

            // With no calculated family set, even an old version such as R01.00 passes.
            Assert.True(checker.Check(Parser(new RadioInfo() { CurrentCodeplugVersion = "R01.00" })));
        }

        [Fact]
        public void BusinessLogicKeepsOnlyFailingRecords()
        {
            // The list holds one good radio, one with a pending change, and a null entry. Only BAD
            // is expected back, and the null entry counts as unanalysed.
            var radios = new List<RadioInfo>()
            {
                new RadioInfo() { SerialNumber = "OK", ModelNumber = MatrixModel, CurrentProductFamily = ProductFamily.Matrix, CurrentCodeplugVersion = "R14.00" },
                new RadioInfo() { SerialNumber = "BAD", ModelNumber = MatrixModel, CurrentProductFamily = ProductFamily.Matrix, CurrentCodeplugVersion = "R14.00", WorkingCodeplugChangeIndicator = 1 },
                null
            };

            IRecordList result = new BusinessLogic().Analyze(radios);
            Assert.Equal("BAD", Assert.Single(result.Items).Radio.SerialNumber);
            Assert.Equal(1, result.UnanalyzedRecordsCount);

            // A null list gives an empty result rather than throwing.
            IRecordList none = new BusinessLogic().Analyze((List<RadioInfo>)null);
            Assert.Equal(0, none.Count);
        }

        [Fact]
        public void TemplateStillUsedByARadioIsNotAnalysed()
        {
            // Builds a Matrix template at R12.00 and names it after its reference count, so T1 is
            // referenced once and T0 not at all.
            Func<int, TemplateInfo> oldTemplate = references => new TemplateInfo()
            {
                TemplateName = "T" + references,
                ModelNumber = MatrixModel,
                ProductFamily = ProductFamily.Matrix,
                CodeplugVersion = "R12.00",
                RadioReferencedCount = references
            };

            // T1, which one radio still references, is expected to be absent from the results.
            // Only T0 comes back, with the codeplug version reason.
            IRecordList result = new BusinessLogic().Analyze(new List<TemplateInfo>() { oldTemplate(1), oldTemplate(0) });
            IRecord failed = Assert.Single(result.Items);
            Assert.Equal("T0", failed.Template.TemplateName);
            Assert.Equal(FailureReasons.CodeplugVersionNotSupported, failed.AnalysisResult.FailureReason);
        }
    }
}
