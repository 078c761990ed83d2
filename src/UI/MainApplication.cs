/*
 * Main window that runs the database analysis and shows its outcome as text above a grid of radio
 * rows. The controls are created in field initializers, laid out in code during Load as a top and
 * a bottom panel sized from the form, and the result controls start hidden. The Analyze button
 * starts loadBWorker, which calls the controller off the UI thread; its completed handler passes
 * the result to DbAnalysisResultHandlerForUi, which fills the text and the grid. Clicking a column
 * header starts sortBWorker, which sorts a copy of the bound list that is then rebound. Both
 * workers show the wait cursor while busy and report errors in a dialog through ExceptionReceiver.
 */
using Pritatro.RmConfigModeReadinessHelper.Diagnostics;
using Pritatro.RmConfigModeReadinessHelper.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Pritatro.RmConfigModeReadinessHelper.UI
{
    public class MainApplication : Form
    {
        /// <summary>
        /// Starts bound to an empty list in DataGridFormatting; the analysis handler and each
        /// finished sort replace its data source.
        /// </summary>
        private DataGridView resultsGrid = new DataGridView();
        private Controller controller = new Controller();
        private Panel panelTop = new Panel();
        private Panel panelBottom = new Panel();
        private Label introLabel = new Label();
        private Label labelSeparator = new Label();
        private TextBox resultsText = new TextBox();
        private Label resultsLabel = new Label();
        private Button refreshButton = new Button();

        /// <summary>
        /// The workers are created here, but the control event handlers are attached later, in
        /// FormatControls during Load.
        /// </summary>
        public MainApplication()
        {
            InitializeComponent();
            loadBWorker = new BackgroundWorker();
            loadBWorker.DoWork += LoadBWorker_DoWork;
            loadBWorker.RunWorkerCompleted += LoadBWorker_RunWorkerCompleted;

            sortBWorker = new BackgroundWorker();
            sortBWorker.DoWork += SortBWorker_DoWork;
            sortBWorker.RunWorkerCompleted += SortBWorker_RunWorkerCompleted;
        }

        /// <summary>
        /// The form is maximized before FormatControls because ResizeControls sizes every control
        /// from the form's Width and Height as read at that moment; the minimum size is fixed to
        /// the size read here.
        /// </summary>
        private void MainApplication_Load(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Maximized;
            this.MinimumSize = this.Size;
            FormatControls();
            this.Icon = Resource.rm;
            ShowIcon = true;
        }

        /// <summary>
        /// Disabling the button keeps a second click from calling RunWorkerAsync while the worker
        /// is busy, which BackgroundWorker rejects with an exception; the completed handler enables
        /// it again.
        /// </summary>
        private void RefreshButton_Click(object sender, EventArgs e)
        {
            refreshButton.Enabled = false;
            // The wait cursor is set here, on the UI thread, and cleared in the completed
            // handler's finally block.
            Application.UseWaitCursor = true;
            loadBWorker.RunWorkerAsync();
        }

        /// <summary>
        /// A click on the top-left corner cell, where both indexes are -1, selects the whole grid
        /// in row-header mode; any other cell click goes back to cell selection and keeps the
        /// current cell selected.
        /// </summary>
        private void ResultsGrid_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            //Weird rule that only applies when clicking on upper left 
            if (e.RowIndex == -1 && e.ColumnIndex == -1)
            {
                resultsGrid.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
                resultsGrid.SelectAll();
                return;
            }
            //everything else
            resultsGrid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            // A grid with no rows has no current cell.
            if (resultsGrid.CurrentCell != null)
            {
                resultsGrid.CurrentCell.Selected = true;
            }
        }

        /// <summary>
        /// Switches to row selection so that clicking a row header selects that whole row.
        /// </summary>
        private void ResultsGrid_RowHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            resultsGrid.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
            resultsGrid.Rows[e.RowIndex].Selected = true;
        }

        private BackgroundWorker loadBWorker;

        /// <summary>
        /// Runs on a worker thread; an exception thrown by AnalyzeDatabase is caught by
        /// BackgroundWorker and arrives as e.Error in the completed handler.
        /// </summary>
        private void LoadBWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = controller.AnalyzeDatabase();
        }

        /// <summary>
        /// Runs on the UI thread. A result whose runtime type is not exactly DBAnalysisResult is
        /// reported as a null result. Exceptions from the handler are shown in a dialog, and the
        /// finally block re-enables the button and clears the wait cursor on every path.
        /// </summary>
        private void LoadBWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                {
                    ExceptionReceiver.ReceiveAndShowDialog(e.Error);
                }
                else if (e.Result == null || e.Result.GetType() != typeof(DBAnalysisResult))
                {
                    ExceptionReceiver.ReceiveAndShowDialog(new GenericException(GenericErrorCodes.ResultIsNull, "LoadBWorker_RunWorkerCompleted"));
                }
                else
                {
                    // A new handler is made for each run, so no handler state carries over from
                    // one analysis to the next.
                    DbAnalysisResultHandlerForUi dbAnalysisResultHandler = new DbAnalysisResultHandlerForUi(resultsGrid);
                    this.resultsText.Text = dbAnalysisResultHandler.Handle((DBAnalysisResult)e.Result);

                    // The results area is revealed only on success, so after an error the
                    // separator and label stay as they were.
                    this.labelSeparator.Visible = true;
                    this.resultsLabel.Visible = true;
                    resultsText.Visible = true;
                }
            }
            catch (Exception ex)
            {
                ExceptionReceiver.ReceiveAndShowDialog(ex);
            }
            finally
            {
                this.refreshButton.Enabled = true;
                Application.UseWaitCursor = false;
            }
        }

        /// <summary>
        /// Builds the layout: fonts, texts, docking and event wiring, then DataGridFormatting and
        /// ResizeControls, then hides the result controls and adds everything to the two panels.
        /// Each call adds another Click handler to the button, so it runs once, from Load.
        /// </summary>
        private void FormatControls()
        {
            // Apply the description characters
            this.Text = $"{Resource.RMMigrationAnalysisTool} - {this.GetType().Assembly.GetName().Version}";
            // Both fonts use the intro label's default family and differ only in size: 11 for the
            // intro and the button, 9 for the results text.
            Font fontIntro = new Font(introLabel.Font.FontFamily, 11);
            Font fontResults = new Font(introLabel.Font.FontFamily, 9);

            // 
            // RmLabel
            // 
            introLabel.Text = Resource.ToolDescription;
            introLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            introLabel.Font = fontIntro;
            // 
            // refreshButton
            // 
            this.refreshButton.Click += new System.EventHandler(this.RefreshButton_Click);
            this.refreshButton.Text = Resource.Analyze;
            this.refreshButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.refreshButton.Font = fontIntro;

            // 
            // resultsLabel
            // 
            resultsLabel.Font = new Font(fontIntro, FontStyle.Bold);
            resultsLabel.BackColor = this.BackColor;
            resultsLabel.BorderStyle = System.Windows.Forms.BorderStyle.None;

            // 
            // resultsText
            // 
            resultsText.Font = fontResults;
            resultsText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resultsText.Multiline = true;
            resultsText.ReadOnly = true;
            // A read-only box with no border and the form's background color, so the results read
            // like a label while still holding many lines.
            resultsText.BackColor = this.BackColor;

            panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;

            //datagrid formatting
            DataGridFormatting();
            // Sizes come from the form's Width and Height at this point, so they reflect the size
            // at load.
            ResizeControls();

            //datagrid
            resultsGrid.Dock = System.Windows.Forms.DockStyle.Bottom;

            //visibility
            resultsGrid.Visible = false;
            // The result controls start hidden and appear after the first successful analysis.
            resultsText.Visible = false;
            this.resultsLabel.Visible = false;
            this.labelSeparator.Visible = false;

            //Results label
            resultsLabel.Text = Resource.ResultsLabel;

            // Top Panel 
            panelTop.Controls.Add(this.introLabel);
            panelTop.Controls.Add(this.refreshButton);
            panelTop.Controls.Add(this.labelSeparator);
            panelTop.Controls.Add(this.resultsLabel);
            panelTop.Controls.Add(this.resultsText);

            // Bottom Panel
            panelBottom.Controls.Add(this.resultsGrid);

            // Finally add panels to main form
            Controls.Add(panelTop);
            Controls.Add(panelBottom);
        }

        /// <summary>
        /// Starting with an empty typed list means the cast to List&lt;RadioResultItem&gt; in
        /// SortBWorker_DoWork holds even before any analysis has run.
        /// </summary>
        private void DataGridFormatting()
        {
            //Datagridview
            resultsGrid.DataSource = new List<RadioResultItem>();
            resultsGrid.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.Color.Navy;
            resultsGrid.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.Color.White;
            resultsGrid.ColumnHeadersDefaultCellStyle.Font = new Font(resultsGrid.Font, FontStyle.Bold);
            resultsGrid.Name = "resultsGrid";
            resultsGrid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            resultsGrid.CellBorderStyle = DataGridViewCellBorderStyle.Single;
            resultsGrid.GridColor = System.Drawing.Color.Black;
            resultsGrid.AllowUserToAddRows = false;
            resultsGrid.RowHeadersVisible = true;
            // Read-only with no new-row line, so every row is a RadioResultItem from the bound
            // list.
            resultsGrid.ReadOnly = true;
            resultsGrid.MultiSelect = true;
            resultsGrid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            resultsGrid.RowHeaderMouseClick += ResultsGrid_RowHeaderMouseClick;
            resultsGrid.CellMouseClick += ResultsGrid_CellMouseClick;
            resultsGrid.AllowUserToResizeRows = false;
            resultsGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            // Sorting
            resultsGrid.ColumnHeaderMouseClick += ResultsGrid_ColumnHeaderMouseClick;
            resultsGrid.AllowUserToResizeColumns = true;
        }

        BackgroundWorker sortBWorker;

        /// <summary>
        /// Flips the column's sort glyph through getSortOrder, then hands the column name and order
        /// to sortBWorker. If a previous sort is still running, RunWorkerAsync throws, and the
        /// error is shown wrapped with the SortIssue code.
        /// </summary>
        private void ResultsGrid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                string columnName = resultsGrid.Columns[e.ColumnIndex].Name;
                SortOrder sortOrder = getSortOrder(e.ColumnIndex);

                // Order matters: SortBWorker_DoWork reads index 0 as the column name and index 1
                // as the SortOrder.
                List<object> arguments = new List<object>() { columnName, sortOrder };
                sortBWorker.RunWorkerAsync(arguments);
            }
            catch (Exception ex)
            {
                ExceptionReceiver.ReceiveAndShowDialog(new GenericException(GenericErrorCodes.SortIssue, "ResultsGrid_ColumnHeaderMouseClick", ex));
            }
            // The cursor waits while the worker runs, and its completed handler clears it; a sort
            // that did not start clears it here.
            Application.UseWaitCursor = sortBWorker.IsBusy;
        }

        private void SortBWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<object> arguments = (List<object>)e.Argument;

            //Sorting functionality

            // A copy is sorted, so the list that the grid paints from is not reordered on this
            // thread; the completed handler binds the copy.
            List<RadioResultItem> results = new List<RadioResultItem>((List<RadioResultItem>)resultsGrid.DataSource);
            // The first argument is the column name, and the second is the SortOrder. The comparer
            // takes the bound property's name, which Mono does not give auto-generated columns as
            // their name.
            results.Sort(new RadioResultItemComparer(resultsGrid.Columns[(string)arguments[0]].DataPropertyName, (SortOrder)arguments[1]));

            // The column name and order are sent back so the completed handler can set the header
            // glyph again after rebinding.
            e.Result = new List<object>() { results, arguments[0], arguments[1] };
        }

        /// <summary>
        /// Runs on the UI thread; a missing result or any rebinding error is shown in a dialog, and
        /// the wait cursor is cleared on every path.
        /// </summary>
        private void SortBWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                ExceptionReceiver.ReceiveAndShowDialog(e.Error);
            }
            else if (e.Result == null)
            {
                ExceptionReceiver.ReceiveAndShowDialog(new GenericException(GenericErrorCodes.ResultIsNull,
                    "SortBWorker_RunWorkerCompleted"));
            }
            else
            {
                try
                {
                    List<object> results = (List<object>)e.Result;
                    // Clearing the data source first drops the columns generated for the old list,
                    // so the new list gets fresh columns; this is why the glyph is set again from
                    // the returned order.
                    resultsGrid.DataSource = null;
                    resultsGrid.DataSource = (List<RadioResultItem>)results[0];
                    resultsGrid.Columns[(string)results[1]].HeaderCell.SortGlyphDirection = (SortOrder)results[2];
                }
                catch (Exception ex)
                {
                    ExceptionReceiver.ReceiveAndShowDialog(ex);
                }
            }
            Application.UseWaitCursor = false;
        }

        /// <summary>
        /// Cycles the clicked column's glyph, None or Descending becomes Ascending and Ascending
        /// becomes Descending, and returns the new order; the glyph changes before the sort runs.
        /// Example: the first click on a column gives Ascending, the second Descending, the third
        /// Ascending again.
        /// </summary>
        private SortOrder getSortOrder(int columnIndex)
        {
            if (resultsGrid.Columns[columnIndex].HeaderCell.SortGlyphDirection == SortOrder.None ||
                resultsGrid.Columns[columnIndex].HeaderCell.SortGlyphDirection == SortOrder.Descending)
            {
                resultsGrid.Columns[columnIndex].HeaderCell.SortGlyphDirection = SortOrder.Ascending;
                return SortOrder.Ascending;
            }
            else
            {
                resultsGrid.Columns[columnIndex].HeaderCell.SortGlyphDirection = SortOrder.Descending;
                return SortOrder.Descending;
            }
        }

        /// <summary>
        /// Places controls using fixed fractions of the form size: the top panel gets 35% of the
        /// height and the bottom 65%. Example: for a form 686 high the top panel is 240 (686 × 0.35
        /// = 240.1, rounded) and the bottom 446 (445.9, rounded).
        /// </summary>
        private void ResizeControls()
        {
            //Panel top
            panelTop.Size = new Size(this.Width, Convert.ToInt32(this.Height * 0.35));
            panelBottom.Size = new Size(this.Width, Convert.ToInt32(this.Height * 0.65));
            panelBottom.Top = panelTop.Bottom;

            // RmLabel
            introLabel.Size = new System.Drawing.Size(Convert.ToInt32(this.Width * 0.8), Convert.ToInt32(this.Height * 0.06));
            introLabel.Location = new System.Drawing.Point(30, Convert.ToInt32(this.Height * 0.03));

            // Button
            refreshButton.Size = new System.Drawing.Size(129, Convert.ToInt32(this.Height * 0.06));
            // Right-aligned, with a 30-pixel margin from the form's right edge.
            refreshButton.Location = new System.Drawing.Point(this.Width - refreshButton.Width - 30,
                Convert.ToInt32(this.Height * 0.03));

            //label seperator
            this.labelSeparator.Top = Convert.ToInt32(this.Height * 0.13);
            this.labelSeparator.AutoSize = false;
            this.labelSeparator.Height = 3;
            labelSeparator.Width = this.Width;
            labelSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelSeparator.Visible = false;

            // Results label
            resultsLabel.Location = new System.Drawing.Point(15, Convert.ToInt32(this.Height * 0.16));
            resultsLabel.Size = new Size(this.Width, Convert.ToInt32(this.Height * 0.03));

            // Results text
            resultsText.Location = new Point(30, resultsLabel.Bottom);
            resultsText.Size = new Size(Convert.ToInt32(this.Width * 0.8), Convert.ToInt32(this.Height * 0.2));

            // Datagriview
            resultsGrid.Location = new System.Drawing.Point(this.Left, panelBottom.Top);
            // The grid height is what remains of the form below the results text, less 30 pixels.
            resultsGrid.Size = new Size(this.Width, this.Height - resultsText.Bottom - 30);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The component container is released only when disposing is true, that is, from
            // Dispose() rather than from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Sets only the initial client size, the name and the Load handler; all other controls are
        /// built in FormatControls.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MainApplication
            // 
            this.ClientSize = new System.Drawing.Size(1110, 686);
            this.Name = "MainApplication";
            this.Load += new System.EventHandler(this.MainApplication_Load);
            this.ResumeLayout(false);
        }
    }
}
