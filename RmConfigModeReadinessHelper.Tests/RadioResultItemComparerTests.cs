/*
 * Checks that RadioResultItemComparer, given a property name and a sort order, orders
 * RadioResultItem lists through List.Sort. Null values go first when ascending and last when
 * descending.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Pritatro.RmConfigModeReadinessHelper.Tests
{
    public class RadioResultItemComparerTests
    {
        private static RadioResultItem Item(string serialNumber)
        {
            return new RadioResultItem(serialNumber, "M", "A", "F", "C", "T", new AnalysisResult(), null);
        }

        [Fact]
        public void SortsAscendingWithNullsFirstAndDescendingWithNullsLast()
        {
            var items = new List<RadioResultItem>() { Item("B"), Item(null), Item("A"), Item(null) };

            items.Sort(new RadioResultItemComparer("SerialNumber", SortOrder.Ascending));
            // The two null serials end up together at the front, so null is expected to equal null
            // and to sort below any text.
            Assert.Equal(new[] { null, null, "A", "B" }, items.Select(i => i.SerialNumber));

            items.Sort(new RadioResultItemComparer("SerialNumber", SortOrder.Descending));
            Assert.Equal(new[] { "B", "A", null, null }, items.Select(i => i.SerialNumber));
        }
    }
}
