/*
 * Job states with implicit values from 0 in declaration order, so inserting or moving a member
 * changes their numbers. JobStatusChecker treats every state except PERFORMED, FAILED, EXPIRED and
 * CANCELED as ongoing.
 */
using System;

namespace Pritatro.RmConfigModeReadinessHelper
{
    [Serializable]
    internal enum JobStatus
    {
        /// <summary>
        /// Value 0, so it is also the default for an unset JobStatus.
        /// </summary>
        JOB_STATUS_PENDING,
        JOB_STATUS_RUNNING,
        JOB_STATUS_PERFORMED,
        JOB_STATUS_FAILED,
        JOB_STATUS_EXPIRED,
        JOB_STATUS_CANCELED,
        JOB_STATUS_CREATED,
        JOB_STATUS_SCHEDULED,
        JOB_STATUS_TRANSFERRED,
        JOB_STATUS_TRANSFERRED_10,
        JOB_STATUS_TRANSFERRED_20,
        JOB_STATUS_TRANSFERRED_30,
        JOB_STATUS_TRANSFERRED_40,
        JOB_STATUS_TRANSFERRED_50,
        JOB_STATUS_TRANSFERRED_60,
        JOB_STATUS_TRANSFERRED_70,
        JOB_STATUS_TRANSFERRED_80,
        JOB_STATUS_TRANSFERRED_90,
        JOB_STATUS_TRANSFERRED_99,
        JOB_STATUS_CODEPLUG_DOWNLOADED,
        JOB_STATUS_PACKAGE_DOWNLOADED
    }
}
