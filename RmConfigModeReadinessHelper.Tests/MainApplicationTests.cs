using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Pritatro.RmConfigModeReadinessHelper.Properties;
using Pritatro.RmConfigModeReadinessHelper.UI;
using Xunit;

namespace Pritatro.RmConfigModeReadinessHelper.Tests
{
    /// <summary>
    /// Opens the real main window; needs a display (Xvfb where there is no screen).
    /// </summary>
    public class MainApplicationTests
    {
        [Fact]
        public void MainWindowShowsTitleIntroAndAnalyzeButton()
        {
            using (var window = new MainApplication())
            {
                window.Show();
                Application.DoEvents();

                Assert.StartsWith("RM Migration Analysis Tool - ", window.Text);
                List<Control> controls = AllControls(window).ToList();
                Label intro = Assert.Single(controls.OfType<Label>(), l => l.Text == Resource.ToolDescription);
                Assert.StartsWith("To prepare for an upgrade to RM version 2.x", intro.Text);
                Assert.Single(controls.OfType<Button>(), b => b.Text == "Analyze");
                window.Close();
            }
        }

        [Fact]
        public void ClickOnAColumnHeaderSortsTheGrid()
        {
            using (var window = new MainApplication())
            {
                window.Show();
                DataGridView grid = AllControls(window).OfType<DataGridView>().Single();
                var status = new ServerStatus(ServerInstanceStatuses.R2DotXServerInstanceFound, ServerDbStatuses.Found, "2.1.0");
                List<RadioResultItem> radios = new[] { "B", "C", "A" }.Select(serial => new RadioResultItem(serial, "M", "A", "F", "C", "T", null, null)).ToList();
                new DbAnalysisResultHandlerForUi(grid).Handle(new DBAnalysisResult(status, radios, 0, 3, 0, 0));
                int column = grid.Columns.Cast<DataGridViewColumn>().Single(c => c.HeaderText == "Serial Number").Index;

                typeof(DataGridView).GetMethod("OnColumnHeaderMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[]
                {
                    new DataGridViewCellMouseEventArgs(column, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0))
                });

                // The sort runs on a BackgroundWorker; its completion binds the sorted list again.
                Func<string> shown = () => string.Join(",", grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[column].Value));
                for (int wait = 0; wait < 200 && shown() != "A,B,C"; wait++)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                Assert.Equal("A,B,C", shown());
                Assert.Equal(SortOrder.Ascending, grid.Columns[column].HeaderCell.SortGlyphDirection);
                window.Close();
            }
        }

        private static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child))
                {
                    yield return grandChild;
                }
            }
        }
    }
}
