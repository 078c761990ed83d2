/*
 * Holds the instance flags, database status and version produced by RMDBAccessor, fixed once the
 * object is constructed.
 */
using System;

namespace Pritatro.RmConfigModeReadinessHelper
{
    [Serializable()]
    class ServerStatus
    {
        public ServerInstanceStatuses InstanceStatus { get; }
        public ServerDbStatuses DbStatus { get; }
        public String DbVersion { get; }

        /// <summary>
        /// True only when the R2 flag is set, alone or together with R1, and the RMServer database
        /// was found; an R1-only instance is never analysable.
        /// </summary>
        public bool AbleToAnalyze { get { return ((ServerInstanceStatuses.R2DotXServerInstanceFound & InstanceStatus) > 0 && ServerDbStatuses.Found == DbStatus); } }

        public ServerStatus(ServerInstanceStatuses instanceStatus, ServerDbStatuses dbStatus, String dbVersion)
        {
            InstanceStatus = instanceStatus;
            DbStatus = dbStatus;
            DbVersion = dbVersion;
        }

        public override string ToString()
        {
            return InstanceStatus.ToString() + " with DB " + DbStatus.ToString();
        }
    }
}
