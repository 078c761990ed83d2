/*
 * Supplies the radio and template lists to analyze and a ServerStatus result.
 */
using System.Collections.Generic;

namespace Pritatro.RmConfigModeReadinessHelper
{
    internal interface IDataAccessor
    {
        List<RadioInfo> GetTemplateModeRadioInfo();
        List<TemplateInfo> GetTemplateInfo();
        ServerStatus AnalyzeRmServerStatus();
    }
}
