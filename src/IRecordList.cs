/*
 * BusinessLogic fills this with failing records and a count of records whose analysis threw.
 */
using System.Collections.Generic;

namespace Pritatro.RmConfigModeReadinessHelper
{
    internal interface IRecordList
    {
        List<IRecord> Items { get; }
        int Count { get; }
        int UnanalyzedRecordsCount { get; }
    }
}
