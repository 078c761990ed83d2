/*
 * Tests two result handlers. DbAnalysisResultHandlerForInstaller.Handle reduces a DBAnalysisResult
 * to pass or fail. DbAnalysisResultHandlerForUi.ValidateServerStatus judges a server status and
 * writes its message into the string passed by ref.
 */
using System;
using System.Collections.Generic;
using Pritatro.RmConfigModeReadinessHelper.UI;
using Xunit;

namespace Pritatro.RmConfigModeReadinessHelper.Tests
{
    public class ResultHandlerTests
    {
        private static readonly ServerStatus Found2DotX =
            new ServerStatus(ServerInstanceStatuses.R2DotXServerInstanceFound, ServerDbStatuses.Found, "2.1.0");

        private static List<RadioResultItem> OneRadio()
        {
            return new List<RadioResultItem>() { new RadioResultItem("S", "M", "A", "F", "C", "T", null, null) };
        }

        [Fact]
        public void InstallerAcceptsOnlyAClean2DotXDatabase()
        {
            // Passes only with a 2.x instance, a found database, an empty radio list and zero in
            // the third and last counts. A nonzero value in either count makes the later cases
            // fail.
            Assert.True(DbAnalysisResultHandlerForInstaller.Handle(new DBAnalysisResult(Found2DotX, new List<RadioResultItem>(), 0, 5, 0, 0)));

            // A null result fails rather than throwing, and so does a result built from an R1
            // status alone.
            Assert.False(DbAnalysisResultHandlerForInstaller.Handle(null));
            Assert.False(DbAnalysisResultHandlerForInstaller.Handle(new DBAnalysisResult(
                new ServerStatus(ServerInstanceStatuses.R1DotXServerInstanceFound, ServerDbStatuses.Found, string.Empty))));
            Assert.False(DbAnalysisResultHandlerForInstaller.Handle(new DBAnalysisResult(Found2DotX, OneRadio(), 0, 5, 0, 0)));
            Assert.False(DbAnalysisResultHandlerForInstaller.Handle(new DBAnalysisResult(Found2DotX, null, 1, 5, 0, 0)));
            Assert.False(DbAnalysisResultHandlerForInstaller.Handle(new DBAnalysisResult(Found2DotX, null, 0, 5, 0, 1)));
        }

        [Theory]
        [InlineData((int)ServerInstanceStatuses.None, (int)ServerDbStatuses.Unknown, false, "No RM 2.X database")]
        [InlineData((int)ServerInstanceStatuses.R1DotXServerInstanceFound, (int)ServerDbStatuses.Found, false, "RM 1.0 database found.")]
        [InlineData((int)ServerInstanceStatuses.BothR1DotXR2DotXServerInstanceFound, (int)ServerDbStatuses.Found, true, "Database version: 2.1.0")]
        [InlineData((int)ServerInstanceStatuses.R2DotXServerInstanceFound, (int)ServerDbStatuses.NotFound, false, "No RM 2.X database")]
        public void ServerStatusValidationWritesItsMessage(int instance, int db, bool expected, string message)
        {
            // Starting from an empty string, the message is written with no leading paragraph
            // break.
            string text = string.Empty;
            // Both the 2.x case and the mixed 1.x and 2.x case pass when the database is found. In
            // these cases the version appears only in the success message.
            Assert.Equal(expected, DbAnalysisResultHandlerForUi.ValidateServerStatus(new ServerStatus((ServerInstanceStatuses)instance, (ServerDbStatuses)db, "2.1.0"), ref text));
            Assert.Equal(message, text);
        }

        [Fact]
        public void MissingServerStatusMeansNoDatabase()
        {
            string text = "Earlier";
            Assert.False(DbAnalysisResultHandlerForUi.ValidateServerStatus(null, ref text));
            // When the text already holds something, the message follows two Environment.NewLine,
            // so the handler appends rather than replaces.
            Assert.Equal("Earlier" + Environment.NewLine + Environment.NewLine + "No RM 2.X database", text);
        }
    }
}
