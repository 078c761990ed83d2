/*
 * Gives checkers one view over a radio or a template record. It also holds a slot where one
 * checker leaves the product family it derived, for later checkers to read.
 */
using System;

namespace Pritatro.RmConfigModeReadinessHelper.BusinessLogics.RecordParsers
{
    internal interface IRecordParser
    {
        IRecord Record { get; }
        bool NeedAnalyze { get; }
        ProductFamily? ProductFamilyCalculatedFromModelNumber { get; set; }
        void UpdateRecord(IRecord record);

        string GetModelNumber();
        ProductFamily? GetProductFamily();
        Version GetCodeplugVersion();
        JobStatus? GetJobStatus();
        int? GetChangeIndicator();
    }
}
