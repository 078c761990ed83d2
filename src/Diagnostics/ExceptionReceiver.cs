using System.Diagnostics;

namespace Pritatro.RmConfigModeReadinessHelper.Diagnostics
{
    /// <summary>
    /// Handle the exception by log and popup an alert and handle the
    /// exception by log only
    /// </summary>
    internal abstract class ExceptionReceiver
    {
        /// <summary>
        /// Logs as a warning and shows nothing to the user.
        /// </summary>
        public static void Receive(System.Exception exception)
        {
            Logger.Log(exception, EventLogEntryType.Warning);
        }

        /// <summary>
        /// Logs as an error and then shows the exception in a popup.
        /// </summary>
        public static void ReceiveAndShowDialog(System.Exception exception)
        {
            Logger.Log(exception, EventLogEntryType.Error);
            PopupMessager.ShowDialog(exception);
        }
    }
}
