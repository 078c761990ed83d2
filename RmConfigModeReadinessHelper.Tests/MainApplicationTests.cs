using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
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

                // With .NET's cross-thread check on, as under a debugger, the analysis worker's body touches no control.
                var analysis = new DoWorkEventArgs(null);
                OnAnotherThreadWithCrossThreadCheck(() => CallNonPublic(window, "LoadBWorker_DoWork", null, analysis));
                Assert.IsType<DBAnalysisResult>(analysis.Result);
                window.Close();
            }
        }

        [Fact]
        public void ClickOnAColumnHeaderSortsTheGrid()
        {
            using (var window = new MainApplication())
            {
                DataGridView grid = ShowWithRadios(window, "B", "C", "A");
                var painted = (List<RadioResultItem>)grid.DataSource;
                int column = grid.Columns.Cast<DataGridViewColumn>().Single(c => c.HeaderText == "Serial Number").Index;
                // With .NET's cross-thread check on, as under a debugger, the worker's body touches no control.
                // It runs before the click: Mono checks only while the window's cursor is still its first one.
                OnAnotherThreadWithCrossThreadCheck(() => CallNonPublic(window, "SortBWorker_DoWork", null,
                    new DoWorkEventArgs(new List<object> { grid.Columns[column].Name, SortOrder.Descending })));

                CallNonPublic(grid, "OnColumnHeaderMouseClick", LeftClick(column, -1));

                // The sort runs on a BackgroundWorker; its completion binds the sorted list again.
                Func<string> shown = () => string.Join(",", grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[column].Value));
                for (int wait = 0; wait < 200 && shown() != "A,B,C"; wait++)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                Assert.Equal("A,B,C", shown());
                Assert.Equal(SortOrder.Ascending, grid.Columns[column].HeaderCell.SortGlyphDirection);
                // The worker sorted a copy: the list that the grid painted from meanwhile kept its order.
                Assert.Equal("B,C,A", string.Join(",", painted.Select(r => r.SerialNumber)));
                window.Close();
            }
        }

        [Fact]
        public void RowHeaderClickSelectsItsRowAndCornerClickSelectsAll()
        {
            using (var window = new MainApplication())
            {
                DataGridView grid = ShowWithRadios(window, "A", "B", "C", "D");

                CallNonPublic(grid, "OnRowHeaderMouseClick", LeftClick(-1, 2));
                Assert.Equal(DataGridViewSelectionMode.RowHeaderSelect, grid.SelectionMode);
                Assert.Equal(2, Assert.Single(grid.SelectedRows.Cast<DataGridViewRow>()).Index);

                // Mono's grid raises no click for the upper-left corner, so the handler is called as .NET's grid does.
                CallNonPublic(window, "ResultsGrid_CellMouseClick", grid, LeftClick(-1, -1));
                Assert.Equal(grid.RowCount * grid.ColumnCount, grid.SelectedCells.Count);

                // A header click on a grid with no rows, which has no current cell.
                ShowWithRadios(window);
                CallNonPublic(window, "ResultsGrid_CellMouseClick", grid, LeftClick(0, -1));
                Assert.Equal(DataGridViewSelectionMode.CellSelect, grid.SelectionMode);
                window.Close();
            }
        }

        /// <summary>
        /// Shows the window and fills its grid through DbAnalysisResultHandlerForUi, a radio a serial number.
        /// </summary>
        private static DataGridView ShowWithRadios(MainApplication window, params string[] serials)
        {
            window.Show();
            DataGridView grid = AllControls(window).OfType<DataGridView>().Single();
            var status = new ServerStatus(ServerInstanceStatuses.R2DotXServerInstanceFound, ServerDbStatuses.Found, "2.1.0");
            List<RadioResultItem> radios = serials.Select(serial => new RadioResultItem(serial, "M", "A", "F", "C", "T", null, null)).ToList();
            new DbAnalysisResultHandlerForUi(grid).Handle(new DBAnalysisResult(status, radios, 0, radios.Count, 0, 0));
            return grid;
        }

        private static DataGridViewCellMouseEventArgs LeftClick(int column, int row)
        {
            return new DataGridViewCellMouseEventArgs(column, row, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        }

        private static void CallNonPublic(object target, string method, params object[] arguments)
        {
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, arguments);
        }

        private static void OnAnotherThreadWithCrossThreadCheck(Action action)
        {
            Control.CheckForIllegalCrossThreadCalls = true;
            try
            {
                Task.Run(action).GetAwaiter().GetResult();
            }
            finally
            {
                Control.CheckForIllegalCrossThreadCalls = false;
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
