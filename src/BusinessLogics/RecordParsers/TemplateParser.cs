/*
 * Reads the fields the checkers need from a record's TemplateInfo. Templates carry no job status
 * or change indicator, so those getters return null and the matching checkers pass.
 */
using System;
using Pritatro.RmConfigModeReadinessHelper.Diagnostics;

namespace Pritatro.RmConfigModeReadinessHelper.BusinessLogics.RecordParsers
{
    internal class TemplateParser : IRecordParser
    {
        private TemplateInfo _template = null;
        public IRecord Record { get; private set; }
        /// <summary>
        /// Only templates that no radio refers to are analyzed: a RadioReferencedCount of 0 is
        /// checked, while 3 makes the record pass unchecked.
        /// </summary>
        public bool NeedAnalyze { get { return _template != null && _template.RadioReferencedCount <= 0; } }

        public ProductFamily? ProductFamilyCalculatedFromModelNumber { get; set; }

        public TemplateParser(IRecord record)
        {
            UpdateRecord(record);
        }

        #region IRecordParser
        public void UpdateRecord(IRecord record)
        {
            if (record == null)
            {
                throw new GenericException(GenericErrorCodes.ArgumentIsNull, "UpdateRecord(record)");
            }

            // The throw reaches the catch in BusinessLogic, which counts the record as
            // undetermined.
            if (record.Template == null)
            {
                throw new GenericException(GenericErrorCodes.ArgumentIsNull, "UpdateRecord(Template)");
            }

            // As in RadioParser, the constructor's first call skips this. Later calls must keep
            // the same Type, or the message reads like Type: Radio != Template.
            if (Record != null && record.Type != Record.Type)
            {
                throw new GenericException(
                            GenericErrorCodes.ArgumentIsWrong,
                            string.Format(
                                "{0}: {1} != {2}",
                                "Type",
                                record.Type,
                                Record.Type));
            }

            Record = record;
            _template = record.Template;
        }

        public Version GetCodeplugVersion()
        {
            return Utility.GetVersion(_template.CodeplugVersion);
        }

        public string GetModelNumber()
        {
            return _template.ModelNumber;
        }

        public ProductFamily? GetProductFamily()
        {
            return _template.ProductFamily;
        }

        public JobStatus? GetJobStatus()
        {
            // No job status for templates, so JobStatusChecker always passes them.
            return null;
        }

        public int? GetChangeIndicator()
        {
            return null;
        }
        #endregion
    }
}
