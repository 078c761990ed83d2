/*
 * Round-trips radios, templates and analysed records through Utility's file serialisers, and
 * checks that repeated saves get distinct file names. It also checks how Utility.GetVersion parses
 * version text. Each Serialize call takes a list and a name and returns the path it wrote, and the
 * matching Deserialize call reads that path back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Pritatro.RmConfigModeReadinessHelper.BusinessLogics;
using Xunit;

namespace Pritatro.RmConfigModeReadinessHelper.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void RadiosTemplatesAndRecordsSurviveJsonLineFiles()
        {
            // Fields are set to values other than their defaults, so a field lost in the round
            // trip would show.
            var radio = new RadioInfo()
            {
                SerialNumber = "SN1",
                ModelNumber = "H55QDH9JA7AN",
                LastJobStatus = JobStatus.JOB_STATUS_RUNNING,
                CurrentProductFamily = ProductFamily.Matrix,
                CurrentCodeplugVersion = "R13.01",
                RadioUuid = Guid.NewGuid(),
                WorkingCodeplugChangeIndicator = 1
            };
            var template = new TemplateInfo() { TemplateName = "T1", ProductFamily = ProductFamily.Paradise, TemplateUuid = Guid.NewGuid(), RadioReferencedCount = 0, CodeplugVersion = "R07.06", ModelNumber = "H56KDC9PW5BN" };

            // The second, empty RadioInfo checks that unset fields come back null.
            string radioFile = Utility.SerializeRadioInfoToFile(new List<RadioInfo>() { radio, new RadioInfo() }, "test");
            List<RadioInfo> radios = Utility.DeserializeRadioInfoFromFile(radioFile);
            Assert.Equal(2, radios.Count);
            Assert.Equal(radio.SerialNumber, radios[0].SerialNumber);
            Assert.Equal(radio.RadioUuid, radios[0].RadioUuid);
            Assert.Equal(JobStatus.JOB_STATUS_RUNNING, radios[0].LastJobStatus);
            Assert.Equal(ProductFamily.Matrix, radios[0].CurrentProductFamily);
            Assert.Equal(1, radios[0].WorkingCodeplugChangeIndicator);
            Assert.Null(radios[1].SerialNumber);

            List<TemplateInfo> templates = Utility.DeserializeTemplateInfoFromFile(Utility.SerializeTemplateInfoToFile(new List<TemplateInfo>() { template }, "test"));
            Assert.Equal(template.TemplateUuid, Assert.Single(templates).TemplateUuid);
            Assert.Equal(ProductFamily.Paradise, templates[0].ProductFamily);

            // Analysing this radio adds three flags at once: a running job, a pending change, and
            // codeplug R13.01, which is below 13.02. The record file must keep both the combined
            // flags and the minimum version.
            IRecordList analysed = new BusinessLogic().Analyze(new List<RadioInfo>() { radio });
            List<IRecord> records = Utility.DeserializeRecordFromFile(Utility.SerializeRecordToFile(analysed, "test"));
            IRecord record = Assert.Single(records);
            Assert.Equal(RecordTypes.Radio, record.Type);
            Assert.Equal("SN1", record.Radio.SerialNumber);
            Assert.Equal(FailureReasons.HasOngoingJob | FailureReasons.HasPendingChange | FailureReasons.CodeplugVersionNotSupported, record.AnalysisResult.FailureReason);
            Assert.Equal("13.02", record.AnalysisResult.MinimumSupportedCodeplugVersion);
        }

        [Fact]
        public void TwoSavesInTheSameMinuteGetTwoFiles()
        {
            var radios = new List<RadioInfo>() { new RadioInfo() { SerialNumber = "SN2" } };

            // Two saves under the same name, one right after the other, must still give different
            // paths, and both files must exist afterwards.
            string first = Utility.SerializeRadioInfoToFile(radios, "twice");
            string second = Utility.SerializeRadioInfoToFile(radios, "twice");
            Assert.NotEqual(first, second);
            Assert.True(File.Exists(first));
            Assert.True(File.Exists(second));
        }

        [Fact]
        public void VersionTextIsParsedAfterItsPrefixLetter()
        {
            // Null and empty text both give null.
            Assert.Null(Utility.GetVersion(null));
            Assert.Null(Utility.GetVersion(string.Empty));
            // The leading letter is dropped and leading zeros are ignored: R02.10.05 becomes
            // 2.10.5.
            Assert.Equal(new Version(2, 10, 5), Utility.GetVersion("R02.10.05"));
            // Text without a prefix letter parses as it stands.
            Assert.Equal(new Version(13, 2), Utility.GetVersion("13.02"));
            // Unparsable text gives 0.0.0 rather than null or an exception.
            Assert.Equal(new Version(0, 0, 0), Utility.GetVersion("not a version"));
        }
    }
}
