/*
 * Holds one template row as mapped by RMDBAccessor.GetTemplateInfo; ProductFamily is nullable
 * because its column can be null, while TemplateUuid is not.
 */
using System;
using System.Runtime.Serialization;

namespace Pritatro.RmConfigModeReadinessHelper
{
    [Serializable()]
    [DataContract()]
    class TemplateInfo
    {
        [DataMember()]
        public string TemplateName { get; set; }
        [DataMember()]
        public string FirmwareVersion { get; set; }

        [DataMember()]
        public string ModelNumber { get; set; }
        [DataMember()]
        public string CodeplugVersion { get; set; }
        [DataMember()]
        public string Comment { get; set; }
        [DataMember()]
        public Guid TemplateUuid { get; set; }
        [DataMember()]
        public ProductFamily? ProductFamily { get; set; }

        /// <summary>
        /// Zero when no MatrixRadio radio references the template through its working or current
        /// codeplug.
        /// </summary>
        [DataMember()]
        public int RadioReferencedCount { get; set; }
    }
}
