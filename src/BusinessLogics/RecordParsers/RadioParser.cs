/*
 * Reads the fields the checkers need from a record's RadioInfo. The constructor binds the record
 * through UpdateRecord, so a constructed parser always holds a non-null radio.
 */
using System;
using Pritatro.RmConfigModeReadinessHelper.Diagnostics;

namespace Pritatro.RmConfigModeReadinessHelper.BusinessLogics.RecordParsers
{
    internal class RadioParser : IRecordParser
    {
        private RadioInfo _radio = null;
        public IRecord Record { get; private set; }
        /// <summary>
        /// True for every constructed parser, since UpdateRecord throws before storing a null
        /// radio.
        /// </summary>
        public bool NeedAnalyze { get { return _radio != null; } }

        public ProductFamily? ProductFamilyCalculatedFromModelNumber { get; set; }

        public RadioParser(IRecord record)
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

            if (record.Radio == null)
            {
                throw new GenericException(GenericErrorCodes.ArgumentIsNull, "UpdateRecord(Radio)");
            }

            // Only later calls are checked. From the constructor Record is still null, so the
            // first record's Type is not compared. After that, a record of another type is refused
            // with a message such as UpdateRecord Type: Template != Radio.
            if (Record != null && record.Type != Record.Type)
            {
                throw new GenericException(
                            GenericErrorCodes.ArgumentIsWrong,
                            string.Format("{0} {1}: {2} != {3}", "UpdateRecord", "Type", record.Type, Record.Type));
            }

            Record = record;
            _radio = record.Radio;
        }

        public Version GetCodeplugVersion()
        {
            return Utility.GetVersion(_radio.CurrentCodeplugVersion);
        }

        public string GetModelNumber()
        {
            return _radio.ModelNumber;
        }

        public ProductFamily? GetProductFamily()
        {
            return _radio.CurrentProductFamily;
        }

        public JobStatus? GetJobStatus()
        {
            return _radio.LastJobStatus;
        }

        public int? GetChangeIndicator()
        {
            return _radio.WorkingCodeplugChangeIndicator;
        }
        #endregion
    }
}
