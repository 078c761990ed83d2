/*
 * Turns a database analysis result into the text shown to the user and, when the result carries a
 * list of unconvertible radios, binds that list to a results grid. Handle first asks
 * ValidateServerStatus whether a usable 2.x server and database were found, and if not it returns
 * only that message. Otherwise it adds one paragraph per kind of problem through AppendLine, which
 * puts a blank line between paragraphs and skips empty pieces. The grid passed to the constructor
 * is the only state an instance holds, and only PopulateRadiosGrid touches it.
 */
using Pritatro.RmConfigModeReadinessHelper.Diagnostics;
using Pritatro.RmConfigModeReadinessHelper.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Pritatro.RmConfigModeReadinessHelper.UI
{
    internal class DbAnalysisResultHandlerForUi
    {
        /// <summary>
        /// Grid that PopulateRadiosGrid binds and shows; if it is null, filling it is logged as a
        /// warning and skipped, and the text is still returned.
        /// </summary>
        public DataGridView ResultsGrid { get; }

        public DbAnalysisResultHandlerForUi(DataGridView resultsGrid)
        {
            ResultsGrid = resultsGrid;
        }

        /// <summary>
        /// Two line breaks, so each appended message sits one blank line below the one before it.
        /// </summary>
        private static readonly string _newLineString = $"{Environment.NewLine}{Environment.NewLine}";

        /// <summary>
        /// Returns the combined message text and updates the grid as a side effect; a null result
        /// throws GenericException instead of returning text. Example: 3 unconvertible radios out
        /// of 40 plus 2 unconvertible templates give the version line (if a version is known), then
        /// the radios message built from 3 and 40, then the templates message built from 2, each
        /// separated by a blank line.
        /// </summary>
        public string Handle(DBAnalysisResult dbAnalysisResult)
        {
            if (dbAnalysisResult == null)
            {
                throw new GenericException(GenericErrorCodes.ArgumentIsNull, "Handle(dbAnalysisResult)");
            }

            string textContents = string.Empty;
            // Check server & database status
            if (!ValidateServerStatus(dbAnalysisResult.ServerStatus, ref textContents))
            {
                // The status message is the whole output here: no radio or template checks run,
                // and the grid keeps whatever it showed before.
                return textContents;
            }

            // Check unconverted radios
            if (dbAnalysisResult.UnconvertibleRadios != null)
            {
                // An empty list is still bound, and that hides the grid because it has no rows.
                PopulateRadiosGrid(dbAnalysisResult.UnconvertibleRadios);
            }
            // Any problem message clears it, so "all radios OK" shows only when nothing else was
            // written.
            bool noProblemFound = true;
            if (dbAnalysisResult.UnconvertibleRadios != null && dbAnalysisResult.UnconvertibleRadios.Any())
            {
                // The unconvertible count is passed as the first format argument and the total
                // radio count as the second.
                textContents = AppendLine(textContents, String.Format(Utility.DefaultCultureInfo, Resource.UnconvertedRadios, dbAnalysisResult.UnconvertibleRadios.Count, dbAnalysisResult.TotalRadios));
                noProblemFound = false;
            }

            // Check unconverted templates
            if (dbAnalysisResult.UnconvertibleTemplates > 0)
            {
                textContents = AppendLine(textContents, String.Format(Utility.DefaultCultureInfo, Resource.UnconvertedTemplatesMessage, dbAnalysisResult.UnconvertibleTemplates));
                noProblemFound = false;
            }

            // Check unanalyzed radios and templates
            if (dbAnalysisResult.UnanalyzedRadios > 0 || dbAnalysisResult.UnanalyzedTemplates > 0)
            {
                // Both counts go into one paragraph, joined by a space, so unanalyzed radios and
                // templates are reported together rather than as separate blocks.
                List<string> unanalyzedTextItems = new List<string>();
                if (dbAnalysisResult.UnanalyzedRadios > 0)
                {
                    unanalyzedTextItems.Add(string.Format(Utility.DefaultCultureInfo, Resource.UnanalyzedRadiosMessage, dbAnalysisResult.UnanalyzedRadios));
                }
                if (dbAnalysisResult.UnanalyzedTemplates > 0)
                {
                    unanalyzedTextItems.Add(string.Format(Utility.DefaultCultureInfo, Resource.UnanalyzedTemplatesMessage, dbAnalysisResult.UnanalyzedTemplates));
                }
                textContents = AppendLine(textContents, String.Join(" ", unanalyzedTextItems.ToArray()));
                noProblemFound = false;
            }

            if (noProblemFound)
            {
                textContents = AppendLine(textContents, Resource.NoCorrectiveActionsRadios);
            }
            return textContents;
        }

        /// <summary>
        /// Appends a message about the server to textContents and returns true only when a 2.x
        /// instance (alone or next to a 1.x one) has a database with status Found. Every false path
        /// appends a message, so the caller can return the text as it is. The true path adds a
        /// version line only when a version string is present.
        /// </summary>
        internal static bool ValidateServerStatus(ServerStatus serverStatus, ref string textContents)
        {
            bool OK = false;
            if (serverStatus == null)
            {
                textContents = AppendLine(textContents, Resource.NoRM2DotXDatabase);
                return OK;
            }

            switch (serverStatus.InstanceStatus)
            {
                case ServerInstanceStatuses.None:
                    // SQL server is not existed
                    textContents = AppendLine(textContents, Resource.NoRM2DotXDatabase);
                    break;
                case ServerInstanceStatuses.R1DotXServerInstanceFound:
                    // RM 1.x installed
                    textContents = AppendLine(textContents, Resource.RMDatabaseVersion1DotX);
                    break;
                // Both statuses are handled alike, so a 1.x instance next to a 2.x one does not
                // stop the analysis.
                case ServerInstanceStatuses.R2DotXServerInstanceFound:
                case ServerInstanceStatuses.BothR1DotXR2DotXServerInstanceFound:
                    // RM 2.x installed
                    // Check RM database
                    if (ServerDbStatuses.Found == serverStatus.DbStatus)
                    {
                        if (!string.IsNullOrEmpty(serverStatus.DbVersion))
                        {
                            textContents = AppendLine(textContents, $"{Resource.DatabaseVersionLabel}{serverStatus.DbVersion}");
                        }
                        OK = true;
                    }
                    else
                    {
                        textContents = AppendLine(textContents, Resource.NoRM2DotXDatabase);
                    }
                    break;
                // Any other status value is reported with the same message as finding no 2.x
                // database.
                default:
                    textContents = AppendLine(textContents, Resource.NoRM2DotXDatabase);
                    break;
            }

            return OK;
        }

        /// <summary>
        /// Binds a copy of the radios to the grid and sizes rows and columns to fit wrapped text.
        /// Null input is logged as a warning, not thrown, so Handle still returns its text.
        /// </summary>
        private void PopulateRadiosGrid(List<RadioResultItem> radios)
        {
            if (radios == null)
            {
                ExceptionReceiver.Receive(new GenericException(GenericErrorCodes.ArgumentIsNull, "PopulateRadiosGrid(radios)"));
                return;
            }

            if (ResultsGrid == null)
            {
                ExceptionReceiver.Receive(new GenericException(GenericErrorCodes.ArgumentIsNull, "PopulateRadiosGrid(ResultsGrid)"));
                return;
            }
            // The grid is bound to a copy, so a later sort does not change the caller's list.
            List<RadioResultItem> results = new List<RadioResultItem>(radios);

            ResultsGrid.DataSource = results;
            //load in grid
            ResultsGrid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            ResultsGrid.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            ResultsGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            // The grid is shown only when there is at least one radio to list.
            ResultsGrid.Visible = results.Any();
            ResultsGrid.Refresh();
        }

        /// <summary>
        /// Joins two pieces of text with a blank line between them. An empty new piece leaves the
        /// text unchanged, and appending to empty text returns the new piece alone, so no leading
        /// blank line appears. Example: AppendLine("A", "B") gives A, two newlines, B;
        /// AppendLine("", "B") gives B.
        /// </summary>
        private static string AppendLine(string original, string appendedContent)
        {
            if (string.IsNullOrEmpty(appendedContent))
            {
                return original;
            }

            if (string.IsNullOrEmpty(original))
            {
                return appendedContent;
            }

            return $"{original}{_newLineString}{appendedContent}";
        }
    }
}
