/*
 * A record's Type picks its parser: Radio reads Radio, and any other type reads Template.
 */
namespace Pritatro.RmConfigModeReadinessHelper
{
    internal enum RecordTypes
    {
        Radio,
        Template
    }

    internal interface IRecord
    {
        RecordTypes Type { get; }
        RadioInfo Radio { get; }
        TemplateInfo Template { get; }
        AnalysisResult AnalysisResult { get; }
    }
}
