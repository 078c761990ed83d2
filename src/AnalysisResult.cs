using System;

namespace Pritatro.RmConfigModeReadinessHelper
{
    /// <summary>
    /// Defines the analysis result
    /// </summary>
    [Serializable()]
    class AnalysisResult : IComparable
    {
        /// <summary>
        /// Version number of RM server need to support the codeplug
        /// </summary>
        private Version _minimumSupportedCodeplugVersion;
        /// <summary>
        /// Counts every AddFailureReason call, including repeats of a flag already set in
        /// FailureReason, so it is the primary sort key in CompareTo.
        /// </summary>
        private int _failureCount = 0;

        /// <summary>
        /// Defines the current operation error code, only generic error code is defined
        /// </summary>
        public FailureReasons FailureReason { get; private set; }

        /// <summary>
        /// Returns the string of Code Plug Version
        /// </summary>
        public string MinimumSupportedCodeplugVersion
        {
            get
            {
                if(null == _minimumSupportedCodeplugVersion)
                {
                    return null;
                }
                // Major and minor are each padded to two digits, so version 1.5 shows as "01.05";
                // build and revision are dropped.
                return string.Format(Utility.DefaultCultureInfo, "{0}.{1}", GetVersionString(_minimumSupportedCodeplugVersion.Major), GetVersionString(_minimumSupportedCodeplugVersion.Minor));
            }
        }

        /// <summary>
        /// Add a new reasons for failure and a minimum supported code plug number version
        /// </summary>
        /// <param name="reason">New reason for failure</param>
        /// <param name="minimumSupportedCodeplugVersion">Minimum supported code plug version</param>
        public void AddFailureReason(FailureReasons reason, Version minimumSupportedCodeplugVersion = null)
        {
            // Add new reasons
            FailureReason |= reason;

            // Determine if any requirement is installed RM Server
            if (null != minimumSupportedCodeplugVersion && 0 < (reason & FailureReasons.CodeplugVersionNotSupported))
            {
                // Save
                _minimumSupportedCodeplugVersion = minimumSupportedCodeplugVersion;
            }
            // Incremented even when the reason adds no new bit, so two calls with the same flag
            // count as two failures.
            _failureCount++;
        }

        public int CompareTo(object obj)
        {
            AnalysisResult ar = obj as AnalysisResult;
            if(ar == null)
            {
                // Any non-AnalysisResult, including null, sorts before this one.
                return 100;
            }
            else if(_failureCount - ar._failureCount != 0)
            {
                // Fewer failures sort first: 1 failure against 3 gives -2.
                return _failureCount - ar._failureCount;
            }
            else
            {
                // On equal counts, the combined flag value breaks the tie, so lower flag values
                // sort first.
                return (int)this.FailureReason - (int)ar.FailureReason;
            }

        }

        #region Helper methods

        /// <summary>
        /// Returns the version in 0 padded 2 digit) e.g.
        /// 1 to "01"
        /// 1.0 to "01.00"
        /// 1.23 to "01.23"
        /// </summary>
        /// <param name="version">version number to format</param>
        /// <returns>Formatted version number</returns>
        private string GetVersionString(int version)
        {
            // Version parts can be -1 when unset; those are shown as "00" rather than "-1".
            if (version < 0)
            {
                version = 0;
            }
            return version.ToString("00");  // 2 digit, 0 padded.
        }
        #endregion
    }
}
