using System;
using System.Windows.Forms;
using Pritatro.RmConfigModeReadinessHelper.UI;
using Pritatro.RmConfigModeReadinessHelper.Diagnostics;
using System.Threading;
using Pritatro.RmConfigModeReadinessHelper.Properties;



namespace Pritatro.RmConfigModeReadinessHelper
{
    /// <summary>
    /// Program main code
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Program main entery point.
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                // Logging has to be initialized before anything else because the exception
                // handlers below depend on it.
                Logger.InitializeEventLog();

                // make sure thread culture is always fixed to made no difference on different OS's running the program
                Thread.CurrentThread.CurrentCulture = Utility.DefaultCultureInfo;

                // start the UI application
                Application.EnableVisualStyles();
                // This must run before any window is created, or it throws.
                Application.SetCompatibleTextRenderingDefault(false);                
                
                // add handlers for unhanlde exceptions
                // WindowsFormsApplicationLoop
                Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
                // This must be set before Application.Run so that UI-thread exceptions go to the
                // ThreadException handler instead of ending the process.
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);

                // appDomain
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

                // run the application
                Application.Run(new MainApplication());
            }
            catch (Exception el)
            {
                ExceptionReceiver.ReceiveAndShowDialog(el);
            }
        }

        /// <summary>
        /// Event handler for running process exception raised by WindowsFormsApplicationLoop
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            ExceptionReceiver.ReceiveAndShowDialog(e.Exception);
            // Clears the wait cursor that a failed long-running operation would otherwise leave on
            // screen.
            Application.UseWaitCursor = false;
        }

        /// <summary>
        /// Event handler for unhanlde exceptions thrown by the AppDomain
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject may not be an Exception, in which case null is passed on.
            ExceptionReceiver.ReceiveAndShowDialog(e.ExceptionObject as Exception);
            Application.UseWaitCursor = false;
        }
    }
}
