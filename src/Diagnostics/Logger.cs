/*
 * Writes exceptions to the Windows event log. Log turns an exception into an event id and a text:
 * a GenericException keeps its own code, and anything else uses GnericError. AppendLog then writes
 * under a lock, trying the product's own source first and the Application Error source second. The
 * product source is created under the Application log when it is missing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using Pritatro.RmConfigModeReadinessHelper.Properties;

namespace Pritatro.RmConfigModeReadinessHelper.Diagnostics
{
    internal abstract class Logger
    {
        private const string Application = "Application";
        private const string ApplicationError = "Application Error";

        private static readonly object _lockObj = new object();
        /// <summary>
        /// The list order is the fallback order; index 0 is the product source that
        /// InitializeEventLog creates.
        /// </summary>
        private static readonly List<string> _sources =
            new List<string>() { Resource.ProductName, ApplicationError };

        public static void InitializeEventLog()
        {
            // Every exception is swallowed, so if the source cannot be found or created, AppendLog
            // falls back to the next source.
            try
            {
                if (!EventLog.SourceExists(_sources[0]))
                {
                    EventLog.CreateEventSource(_sources[0], Application);
                    Thread.Sleep(1000);
                }
            }
            catch
            {
            }
        }

        public static void Log(Exception exception, EventLogEntryType eventLogEntryType)
        {
            string description = string.Empty;
            int eventId = 0;

            GenericException genericException = exception as GenericException;
            if (genericException != null)
            {
                description = GetExceptionDescription(genericException);
                eventId = (int)genericException.ErrorCode;
            }
            else
            {
                description = GetExceptionDescription(GenericErrorCodes.GnericError, exception);
                eventId = (int)GenericErrorCodes.GnericError;
            }

            if (!string.IsNullOrEmpty(description))
            {
                AppendLog(description, eventId, eventLogEntryType);
            }
        }

        private static string GetExceptionDescription(GenericException genericException)
        {
            return GetExceptionDescription(genericException.ErrorCode, genericException);
        }

        private static string GetExceptionDescription(GenericErrorCodes errorCode, Exception exception = null)
        {
            // ArgumentIsNull with message M gives [#100 ArgumentIsNull] M, then the stack trace,
            // then any inner exception's message and stack inside InnerException tags.
            string description = string.Format(
                Utility.DefaultCultureInfo,
                "[#{0} {1}]",
                (int)errorCode,
                errorCode);

            if (exception != null)
            {
                description = string.Format(
                    Utility.DefaultCultureInfo,
                    "{0} {1}\r\n{2}\r\n",
                    description, exception.Message, exception.StackTrace);

                if (exception.InnerException != null)
                {
                    description = string.Format(
                        Utility.DefaultCultureInfo,
                        "{0}\r\n<InnerException>\r\n{1}\r\n{2}\r\n</InnerException>\r\n",
                        description, exception.InnerException.Message, exception.InnerException.StackTrace);
                }
            }

            return description;
        }

        private static void AppendLog(string logContent, int eventId, EventLogEntryType eventLogEntryType)
        {
            // The lock makes each source check and write run one caller at a time.
            lock (_lockObj)
            {
                if (eventId < 0)
                    eventId = 0;

                // Runs on every write, so a source missing at that moment is created again.
                InitializeEventLog();
                foreach (var source in _sources)
                {
                    try
                    {
                        // The first source that accepts the entry ends the loop; if both throw,
                        // the entry is dropped without notice.
                        EventLog.WriteEntry(source, logContent, eventLogEntryType, eventId);
                        break;
                    }
                    catch { }
                }
            }
        }
    }
}
