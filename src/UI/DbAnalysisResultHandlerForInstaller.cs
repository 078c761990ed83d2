using System;
using System.Linq;

namespace Pritatro.RmConfigModeReadinessHelper.UI
{
    /// <summary>
    /// DBAnalysisResultHandlerForInstaller
    /// </summary>
    abstract class DbAnalysisResultHandlerForInstaller
    {
        /// <summary>
        /// Handle
        /// </summary>
        /// <param name="dbAnalysisResult"></param>
        /// <returns></returns>
        public static bool Handle(DBAnalysisResult dbAnalysisResult)
        {
            // check DBAnalysisResult Object
            if (dbAnalysisResult == null)
            {
                // A missing result counts as not ready, not as success.
                return false;
            }

            // validate Server Status
            if (!ValidateServerStatus(dbAnalysisResult.ServerStatus))
            {
                return false;
            }
            
            // check radios existence 
            if (dbAnalysisResult.UnconvertibleRadios != null && dbAnalysisResult.UnconvertibleRadios.Any())
            {
                // radio unconvertible
                return false;
            }
            
            // check templates existence 
            if (dbAnalysisResult.UnconvertibleTemplates > 0)
            {
                // template unconvertible
                return false;
            }

            // check radios analyzed
            if (dbAnalysisResult.UnanalyzedRadios > 0 || dbAnalysisResult.UnanalyzedTemplates > 0)
            {
                // some radios failed to analyse due to some errors 
                return false;
            }

            return true;
        }

        /// <summary>
        /// ValidateServerStatus
        /// </summary>
        /// <param name="serverStatus"></param>
        /// <returns></returns>
        internal static bool ValidateServerStatus(ServerStatus serverStatus)
        {
            bool result = true;

            // Throws if serverStatus is null, since its members are read without a check.
            switch (serverStatus.InstanceStatus)
            {
                // Only this instance status fails; every other status, including ones added later,
                // passes through default.
                case ServerInstanceStatuses.R1DotXServerInstanceFound:
                    {
                        result = false;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            return result;
        }
    }
}
