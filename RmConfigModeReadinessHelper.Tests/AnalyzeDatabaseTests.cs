/*
 * Runs Controller.AnalyzeDatabase against the served test databases. It checks both the raw
 * DBAnalysisResult and the text and grid that DbAnalysisResultHandlerForUi produces from it. The
 * expected serials, reasons and fields follow from the rows in TestData, so changing that data
 * means updating these lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Pritatro.RmConfigModeReadinessHelper.UI;
using Xunit;

namespace Pritatro.RmConfigModeReadinessHelper.Tests
{
    /// <summary>
    /// The Analyze job end to end. It needs the SQL Server stand-in serving TestData as MOTORMSVR2
    /// and PRITATRORMSERVER with master alone, as test.sh starts it.
    /// </summary>
    public class AnalyzeDatabaseTests
    {
        [Fact]
        public void AnalyzeFindsTheRadiosAndTemplatesThatCannotBeConverted()
        {
            DBAnalysisResult result = new Controller().AnalyzeDatabase();

            Assert.Equal(ServerInstanceStatuses.R2DotXServerInstanceFound, result.ServerStatus.InstanceStatus);
            Assert.Equal(ServerDbStatuses.Found, result.ServerStatus.DbStatus);
            Assert.Equal("2.10.0.45", result.ServerStatus.DbVersion);
            Assert.Equal(5, result.TotalRadios);
            Assert.Equal(1, result.UnconvertibleTemplates);
            Assert.Equal(0, result.UnanalyzedRadios + result.UnanalyzedTemplates);
            // Radios come out in failure order, from ongoing job to unsupported model, not by
            // serial number. That is why TEST0004 comes before TEST0003.
            Assert.Equal(new[] { "TEST0001", "TEST0002", "TEST0004", "TEST0003" }, result.UnconvertibleRadios.Select(r => r.SerialNumber));
            Assert.Equal(new[]
            {
                "1. There is an ongoing automation job.",
                "1. There is a pending configuration change.",
                "1. The version of the radio codeplug is not supported.",
                "1. The model is not supported."
            }, result.UnconvertibleRadios.Select(r => r.FailureReason));
            // The third entry is TEST0004, the codeplug version failure. Its version fields keep
            // their R prefix.
            RadioResultItem old = result.UnconvertibleRadios[2];
            Assert.Equal(new[] { "H55QDH9JA7AN", "Old", "R02.40.00", "R13.00", "Matrix 13.0" }, new[] { old.ModelNumber, old.RadioAlias, old.FWVersion, old.CurrCPVersion, old.TemplateName });
            Assert.Equal("desk", result.UnconvertibleRadios[1].Comments);

            using (var grid = new DataGridView())
            {
                // Handle sets the radio list as the grid's DataSource and returns the summary
                // text.
                string text = new DbAnalysisResultHandlerForUi(grid).Handle(result);
                string paragraph = Environment.NewLine + Environment.NewLine;
                // The radios sentence is expected to hold a double period and literal \n\n breaks,
                // unlike the Environment.NewLine pairs between paragraphs. Both forms are asserted
                // exactly.
                Assert.Equal("Database version: 2.10.0.45" + paragraph +
                             "4 of 5 radios not converted..\n\nYou may convert 4 radios out of 5 radios with Config Mode Helper." + paragraph +
                             "1 Template(s) not converted.", text);
                Assert.Equal(4, ((List<RadioResultItem>)grid.DataSource).Count);
            }
        }
    }
}
