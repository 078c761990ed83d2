/*
 * Holds one radio row as mapped by RMDBAccessor.GetTemplateModeRadioInfo, with values from the
 * radio, its working and current codeplugs and templates, and its last job. Values from those
 * outer-joined tables are nullable types or strings that may be null, while RadioUuid is a plain
 * Guid.
 */
using System;
using System.Runtime.Serialization;

namespace Pritatro.RmConfigModeReadinessHelper
{
    /// <summary>
    /// Radio information include serial number, firmware version 
    /// </summary>
    [Serializable()]
    [DataContract()]
    class RadioInfo
    {
        [DataMember()]
        public string SerialNumber { get; set; }
        [DataMember()]
        public string ModelNumber { get; set; }

        [DataMember()]
        public string RadioAlias { get; set; }
        [DataMember()]
        public string FirmwareVersion { get; set; }

        [DataMember()]
        public string TemplateName { get; set; }
        [DataMember()]
        public string Comment { get; set; }
        [DataMember()]
        public JobStatus? LastJobStatus { get; set; }
        [DataMember()]
        public ProductFamily? WorkingProductFamily { get; set; }
        [DataMember()]
        public string WorkingCodeplugVersion { get; set; }
        [DataMember()]
        public Guid RadioUuid { get; set; }
        /// <summary>
        /// Comes from the current codeplug's FileUuid column, which is separate from
        /// CurrentCodeplugUuid, that codeplug's own Uuid.
        /// </summary>
        [DataMember()]
        public Guid? CurrentCodeplugFileUuid { get; set; }
        [DataMember()]
        public ProductFamily? CurrentProductFamily { get; set; }
        [DataMember()]
        public string CurrentCodeplugVersion { get; set; }
        [DataMember()]
        public Guid? CurrentCodeplugUuid { get; set; }

        [DataMember()]
        public Guid? CurrentTemplateUuid { get; set; }
        [DataMember()]
        public Guid? WorkingCodeplugUuid { get; set; }
        [DataMember()]
        public Guid? WorkingTemplateUuid { get; set; }

        /// <summary>
        /// Read from the working codeplug's ChangeIndicator column; it is null when the radio has
        /// no working codeplug or the column is null.
        /// </summary>
        [DataMember()]
        public int? WorkingCodeplugChangeIndicator { get; set;}
    }
}
