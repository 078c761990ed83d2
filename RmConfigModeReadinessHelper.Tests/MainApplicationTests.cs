using System.Collections.Generic;
using System.Linq;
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
