using System;

namespace Pritatro.RmConfigModeReadinessHelper
{
    /// <summary>
    /// Record holds a radio or a template together with its analysis result.
    /// </summary>
    [Serializable]
    class Record : IRecord
    {
        /// <summary>
        /// Get record type.
        /// </summary>
        public RecordTypes Type { get; }

        /// <summary>
        /// Get radio info if the record type is radio.
        /// </summary>
        public RadioInfo Radio { get; }

        /// <summary>
        /// Get template info if the record type is template.
        /// </summary>
        public TemplateInfo Template { get; }

        /// <summary>
        /// Get analysis result.
        /// </summary>
        public AnalysisResult AnalysisResult { get; } = new AnalysisResult();

        /// <summary>
        /// Sets only Radio, so Template stays null for radio records; callers should check Type
        /// first.
        /// </summary>
        public Record(RadioInfo radio)
        {
            this.Type = RecordTypes.Radio;
            this.Radio = radio;
        }

        public Record(TemplateInfo template)
        {
            this.Type = RecordTypes.Template;
            this.Template = template;
        }
    }
}
