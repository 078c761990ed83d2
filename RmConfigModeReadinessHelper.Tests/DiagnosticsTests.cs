/*
 * Checks the dialog text that PopupMessager.GetDescription builds: the error code as a bracketed #
 * and number, followed by its resource text. An exception that is not a GenericException is shown
 * as generic error code 1.
 */
using System;
using Pritatro.RmConfigModeReadinessHelper.Diagnostics;
using Xunit;

namespace Pritatro.RmConfigModeReadinessHelper.Tests
{
    public class DiagnosticsTests
    {
        [Fact]
        public void DialogTextGivesTheCodeAndItsResourceText()
        {
            // The {0} in the resource text is left unfilled, even though the argument x is passed.
            Assert.Equal("[#100] The argument {0} is null.",
                PopupMessager.GetDescription(new GenericException(GenericErrorCodes.ArgumentIsNull, "x")));
            // A code with no resource entry gives its number alone.
            Assert.Equal("[#999] ", PopupMessager.GetDescription((GenericErrorCodes)999));
        }

        [Fact]
        public void DialogTextForAnyOtherExceptionIsTheGenericError()
        {
            // Only the start of the generic message is checked. The exception's own message is
            // expected not to decide the text.
            Assert.StartsWith("[#1] An error occurs during the migration analysis",
                PopupMessager.GetDescription(new InvalidOperationException("secret detail")));
        }
    }
}
