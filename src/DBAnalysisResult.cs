using System.Collections.Generic;
namespace Pritatro.RmConfigModeReadinessHelper
{
    /// <summary>
    /// DBAnalysisResult
    /// </summary>
    class DBAnalysisResult
    {
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="serverStatus"></param>
        /// <param name="unconvertibleRadios"></param>
        /// <param name="unconvertibleTemplates"></param>
        /// <param name="totalRadios"></param>
        /// <param name="unanalyzedRadios"></param>
        /// <param name="unanalyzedTemplates"></param>
        public DBAnalysisResult(ServerStatus serverStatus,
                                List<RadioResultItem> unconvertibleRadios,
                                int unconvertibleTemplates,
                                int totalRadios,
                                int unanalyzedRadios,
                                int unanalyzedTemplates)
            : this(serverStatus)
        {
            // The list is stored by reference, so later changes by the caller show through this
            // result.
            UnconvertibleRadios = unconvertibleRadios;
            UnconvertibleTemplates = unconvertibleTemplates;
            TotalRadios = totalRadios;
            UnanalyzedRadios = unanalyzedRadios;
            UnanalyzedTemplates = unanalyzedTemplates;
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="serverStatus"></param>
        public DBAnalysisResult(ServerStatus serverStatus)
        {
            // This overload records only the server status, leaving the radio list null and every
            // count 0; callers must allow for a null UnconvertibleRadios.
            this.ServerStatus = serverStatus;
            this.UnconvertibleRadios = null;
            this.UnconvertibleTemplates = 0;
            this.TotalRadios = 0;
            this.UnanalyzedRadios = 0;
            this.UnanalyzedTemplates = 0;
        }

        /// <summary>
        /// Server Status
        /// </summary>
        public ServerStatus ServerStatus { get; private set; }

        /// <summary>
        /// UnconvertibleRadios
        /// </summary>
        public List<RadioResultItem> UnconvertibleRadios { get; private set; }

        /// <summary>
        /// Number Of Unconvertible Templates
        /// </summary>
        public int UnconvertibleTemplates { get; private set; }

        /// <summary>
        /// Total Radios
        /// </summary>
        public int TotalRadios { get; private set; }

        /// <summary>
        /// Total Unanalyzed Radios
        /// </summary>
        public int UnanalyzedRadios { get; private set; }

        /// <summary>
        /// Total Unanalyzed Templates
        /// </summary>
        public int UnanalyzedTemplates { get; private set; }
    }
}
