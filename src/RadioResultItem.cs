/*
 * Holds one radio's row for the results grid. Identity and version strings are copied from the
 * constructor, and the failure flags from an analysis result are turned into display text. The
 * Modified and Job Pending columns are fixed at construction from two flag bits. Failure Reasons
 * and Corrective Actions are rebuilt from the flags and resource strings on every read. Both lists
 * number the set flags in the same order, so line N of one matches line N of the other.
 */
using System;
using System.ComponentModel;
using System.Text;
using Pritatro.RmConfigModeReadinessHelper.Properties;

namespace Pritatro.RmConfigModeReadinessHelper
{
    /// <summary>
    /// DataItem type. contains the properties to be dispalyed in the grid
    /// </summary>
    class RadioResultItem
    {
        #region Member Variables
        /// <summary>
        /// grid column names
        /// </summary>
        private const string serialNumber = "Serial Number";
        /// <summary>
        /// DisplayName arguments must be compile-time constants, so the header texts are const
        /// fields; a resource lookup could not be used inside the attribute.
        /// </summary>
        private const string modelNumber = "Model Number";
        private const string radioAlias = "Radio Alias";
        private const string fwVersion = "Firmware Version";
        private const string cpVersion = "Codeplug Version";
        private const string templateName = "Template";
        private const string modified = "Modified";
        private const string jobPending = "Job Pending";
        private const string failureReasonsDisplay = "Failure Reasons";
        private const string correctiveActions = "Corrective Actions";
        private const string commentsDisplay = "Comments";

        // analysis data
        FailureReasons failureReasons;
        /// <summary>
        /// Read only by CorrectiveAction, to fill the placeholder of the unsupported-codeplug text;
        /// it is string.Empty when no analysis result was given.
        /// </summary>
        string minCodeplugVersion;
        #endregion Member Variables

        #region Properties
        /// <summary>
        /// serial number
        /// </summary>
        [DisplayName(serialNumber)]
        public string SerialNumber { get; private set; }

        /// <summary>
        /// model number
        /// </summary>
        [DisplayName(modelNumber)]
        public string ModelNumber { get; private set; }

        /// <summary>
        /// radio alias
        /// </summary>
        [DisplayName(radioAlias)]
        public string RadioAlias { get; private set; }

        /// <summary>
        /// firmware version
        /// </summary>
        [DisplayName(fwVersion)]
        public string FWVersion { get; private set; }

        /// <summary>
        /// current codeplug version
        /// </summary>
        [DisplayName(cpVersion)]
        public string CurrCPVersion { get; private set; }

        /// <summary>
        /// template name
        /// </summary>
        [DisplayName(templateName)]
        public string TemplateName { get; private set; }

        /// <summary>
        /// status of radio changes
        /// </summary>
        [DisplayName(modified)]
        public string RadioChangesStatus { get; private set; }

        /// <summary>
        /// status of job pending
        /// </summary>
        [DisplayName(jobPending)]
        public string JobPendingStatus { get; private set; }

        /// <summary>
        /// Failure Reasons
        /// </summary>
        [DisplayName(failureReasonsDisplay)]
        public string FailureReason
        {
            // Walks every FailureReasons member in the order Enum.GetValues returns them
            // (ascending by value), skipping None. It emits one numbered line per member whose
            // bits overlap the stored flags. For example, two matching members give "1. <text>", a
            // newline, then "2. <text>".
            get
            {
                string failureReasonsDisplay = string.Empty;

                // With no flags set the result is string.Empty, never null.
                if (this.failureReasons != FailureReasons.None)
                {
                    int serialNumber = 1;

                    // iterate through all failure reasons to get the matching failures in the current failure reason and add them to the list
                    foreach (FailureReasons item in Enum.GetValues(typeof(FailureReasons)))
                    {
                        // The & test succeeds on any shared bit, so a member with several bits
                        // counts as soon as one of them is set.
                        if ((item != FailureReasons.None) && ((this.failureReasons & item) > 0))
                        {
                            // The newline goes only before the second and later entries, so the
                            // text has no trailing line break.
                            if (serialNumber > 1)
                            {
                                failureReasonsDisplay += Environment.NewLine;
                            }

                            // The resource key is the member name. A missing resource makes
                            // GetString return null, which string.Format prints as empty, leaving
                            // just the number.
                            failureReasonsDisplay += string.Format("{0}. {1}", serialNumber, Resource.ResourceManager.GetString(item.ToString()));

                            serialNumber++;
                        }
                    }
                }

                return failureReasonsDisplay;
            }
        }

        /// <summary>
        /// Corrective Actions
        /// </summary>
        [DisplayName(correctiveActions)]
        public string CorrectiveAction
        {
            // Uses the same loop, test and numbering as FailureReason, so each corrective action
            // sits on the same line number as its failure.
            get
            {
                string correctiveActionDisplay = string.Empty;

                if (this.failureReasons != FailureReasons.None)
                {
                    int serialNumber = 1;

                    // iterate through all failure reasons to get the matching failures in the current failure reason and add them to the list
                    foreach (FailureReasons item in Enum.GetValues(typeof(FailureReasons)))
                    {
                        if ((item != FailureReasons.None) && ((this.failureReasons & item) > 0))
                        {
                            if (serialNumber > 1)
                            {
                                correctiveActionDisplay += Environment.NewLine;
                            }

                            // Keys are "CorrectiveAction" plus the member name; for example,
                            // HasOngoingJob looks up "CorrectiveActionHasOngoingJob".
                            string correctiveAction = string.Format("CorrectiveAction{0}", item.ToString());
                            string actionText = string.Empty;

                            // Only the unsupported-codeplug text is treated as a format string,
                            // with {0} filled from minCodeplugVersion using the en-US culture.
                            if (item == FailureReasons.CodeplugVersionNotSupported)
                            {
                                // The emptiness check comes first because string.Format throws on
                                // a null format, and null is what GetString returns for a missing
                                // key.
                                actionText = string.IsNullOrEmpty(Resource.ResourceManager.GetString(correctiveAction)) ? string.Empty : string.Format(Utility.DefaultCultureInfo, Resource.ResourceManager.GetString(correctiveAction), this.minCodeplugVersion);
                            }
                            else
                            {
                                actionText = string.IsNullOrEmpty(Resource.ResourceManager.GetString(correctiveAction)) ? string.Empty : Resource.ResourceManager.GetString(correctiveAction);
                            }
                            
                            // An entry is numbered even when its action text is empty, which keeps
                            // the numbering aligned with the Failure Reasons column.
                            correctiveActionDisplay += string.Format("{0}. {1}", serialNumber, actionText);

                            serialNumber++;
                        }
                    }
                }

                return correctiveActionDisplay;
            }
        }

        /// <summary>
        /// Comments
        /// </summary>
        [DisplayName(commentsDisplay)]
        public string Comments { get; private set; }
        #endregion Properties

        #region Construtor
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <param name="modelNumber"></param>
        /// <param name="radioAlias"></param>
        /// <param name="fwVersion"></param>
        /// <param name="currCPVersion"></param>
        /// <param name="templateName"></param>
        public RadioResultItem(string serialNumber, string modelNumber, string radioAlias, string fwVersion, string currCPVersion, string templateName, AnalysisResult analysisResult, string comments)
        {
            this.SerialNumber = serialNumber;
            this.ModelNumber = modelNumber;
            this.RadioAlias = radioAlias;
            this.FWVersion = fwVersion;
            this.CurrCPVersion = currCPVersion;
            this.TemplateName = templateName;

            // Without an analysis result, the row shows the unknown-failure reason and blank
            // Modified and Job Pending cells instead of Yes or No.
            if (analysisResult == null)
            {
                this.failureReasons = FailureReasons.UnknownFailureReason;
                this.RadioChangesStatus = string.Empty;
                this.JobPendingStatus = string.Empty;
                this.minCodeplugVersion = string.Empty;
            }
            else
            {
                this.failureReasons = analysisResult.FailureReason;
                // Both status columns come from the same flags value that drives Failure Reasons,
                // so a pending-change flag also appears as an entry in that list.
                this.RadioChangesStatus = ((this.failureReasons & FailureReasons.HasPendingChange) != 0) ? Resource.Yes : Resource.No;
                this.JobPendingStatus = ((this.failureReasons & FailureReasons.HasOngoingJob) != 0) ? Resource.Yes : Resource.No;
                this.minCodeplugVersion = analysisResult.MinimumSupportedCodeplugVersion;
            }

            // Stored as given, so it may be null.
            this.Comments = comments;
        }

        /// <summary>
        /// ctor
        /// </summary>
        public RadioResultItem()
        {
        }
        #endregion Construct
    }
}
