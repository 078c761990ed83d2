/*
 * Fails a record whose last job status is still in progress. The status set is built once and
 * shared by every instance. Templates report no status and so always pass here.
 */
using System.Collections.Generic;
using Pritatro.RmConfigModeReadinessHelper.BusinessLogics.RecordParsers;

namespace Pritatro.RmConfigModeReadinessHelper.BusinessLogics.RecordAnalyzer
{
    internal class JobStatusChecker : IRecordChecker
    {
        #region variables

        /// <summary>
        /// Every JobStatus except PERFORMED, FAILED, EXPIRED and CANCELED; a status such as
        /// JOB_STATUS_FAILED lets the record pass.
        /// </summary>
        private static readonly HashSet<JobStatus> _ongoingJobs = new HashSet<JobStatus>()
        {
            JobStatus.JOB_STATUS_PENDING,
            JobStatus.JOB_STATUS_RUNNING,
            JobStatus.JOB_STATUS_SCHEDULED,
            JobStatus.JOB_STATUS_CREATED,
            JobStatus.JOB_STATUS_TRANSFERRED,
            JobStatus.JOB_STATUS_TRANSFERRED_10,
            JobStatus.JOB_STATUS_TRANSFERRED_20,
            JobStatus.JOB_STATUS_TRANSFERRED_30,
            JobStatus.JOB_STATUS_TRANSFERRED_40,
            JobStatus.JOB_STATUS_TRANSFERRED_50,
            JobStatus.JOB_STATUS_TRANSFERRED_60,
            JobStatus.JOB_STATUS_TRANSFERRED_70,
            JobStatus.JOB_STATUS_TRANSFERRED_80,
            JobStatus.JOB_STATUS_TRANSFERRED_90,
            JobStatus.JOB_STATUS_TRANSFERRED_99,
            JobStatus.JOB_STATUS_CODEPLUG_DOWNLOADED,
            JobStatus.JOB_STATUS_PACKAGE_DOWNLOADED
        };

        #endregion

        #region IRecordChecker
        public bool Check(IRecordParser recordParser)
        {
            bool isPassed = true;

            JobStatus? jobStatus = recordParser.GetJobStatus();
            // A null status, as TemplateParser always returns, means no job is known and the check
            // passes.
            if (jobStatus != null)
            {
                if (_ongoingJobs.Contains((JobStatus)jobStatus))
                {
                    // HasOngoingJob carries no extra detail, so the second argument is null.
                    recordParser.Record.AnalysisResult.AddFailureReason(FailureReasons.HasOngoingJob, null);
                    isPassed = false;
                }
            }

            return isPassed;
        }
        #endregion
    }
}
