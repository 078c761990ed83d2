/*
 * Reasons a record failed, one bit each so several combine; HasOngoingJob plus HasPendingChange is
 * 12.
 */
using System;

namespace Pritatro.RmConfigModeReadinessHelper
{
    [Flags]
    internal enum FailureReasons
    {
        None = 0,
        UnknownFailureReason = 1 << 0,
        ModelNotSupported = 1 << 1,
        HasOngoingJob = 1 << 2,
        HasPendingChange = 1 << 3,
        CodeplugVersionNotSupported = 1 << 4
    }
}
