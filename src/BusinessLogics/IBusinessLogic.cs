/*
 * Two overloads that analyze radios or templates and return only the failing records.
 */
using System.Collections.Generic;

namespace Pritatro.RmConfigModeReadinessHelper.BusinessLogics
{
    internal interface IBusinessLogic
    {
        IRecordList Analyze(List<RadioInfo> radios);
        IRecordList Analyze(List<TemplateInfo> templates);
    }
}
