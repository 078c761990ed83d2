/*
 * Shows an exception to the user in a message box titled with the product name. The text is
 * [#code] followed by the resource text for that code.
 */
using System;
using System.Windows.Forms;
using Pritatro.RmConfigModeReadinessHelper.Properties;

namespace Pritatro.RmConfigModeReadinessHelper.Diagnostics
{
    /// <summary>
    /// A class to show error messages to the user.
    /// </summary>
    internal abstract class PopupMessager
    {
        public static void ShowDialog(Exception exception)
        {
            MessageBox.Show(GetDescription(exception), Resource.ProductName);
        }

        public static string GetDescription(Exception exception)
        {
            GenericException genericException = exception as GenericException;
            if (genericException != null)
            {
                return GetDescription(genericException.ErrorCode);
            }
            else
            {
                // Any exception that is not a GenericException is shown as code 1, GnericError.
                return GetDescription(GenericErrorCodes.GnericError);
            }
        }

        public static string GetDescription(GenericErrorCodes errorCode)
        {
            // If no resource exists for the code, the null text formats as empty and only the
            // [#code] prefix shows.
            return string.Format(
                            Utility.DefaultCultureInfo,
                            "[#{0}] {1}",
                            (int)errorCode,
                            ResourceHandler.GetResource(errorCode));
        }
    }
}
