/*
 * The implementations shown return false after adding a failure reason to the parser's record.
 */
using Pritatro.RmConfigModeReadinessHelper.BusinessLogics.RecordParsers;

namespace Pritatro.RmConfigModeReadinessHelper.BusinessLogics.RecordAnalyzer
{
    internal interface IRecordChecker
    {
        bool Check(IRecordParser recordParser);
    }
}
