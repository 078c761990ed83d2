using System;
using System.Collections.Generic;
using System.Text;
using Pritatro.RmConfigModeReadinessHelper.Diagnostics;
using System.IO;
using System.Globalization;
using System.Security.Permissions;
using System.ServiceModel;
using System.Runtime.Serialization.Json;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Pritatro.RmConfigModeReadinessHelper
{
    /// <summary>
    /// Utility class that provides common utility functions.
    /// </summary>
    static class Utility
    {
        /// <summary>
        /// Shared culture used for the thread culture and for formatting resource text, so output
        /// does not depend on the machine locale.
        /// </summary>
        public static readonly CultureInfo DefaultCultureInfo = new CultureInfo("en-US");

        /// <summary>
        /// Result folder name
        /// </summary>
        private const string ResultFolder = "Result";

        /// <summary>
        /// Json extension.
        /// </summary>
        private const string JsonExtension = ".json";

        /// <summary>
        /// Get a version from a version string.
        /// </summary>
        /// <param name="versionString">Version string.</param>
        /// <returns></returns>
        public static Version GetVersion(string versionString)
        {
            if (string.IsNullOrEmpty(versionString))
            {
                // Returns null for null or empty input, but 0.0.0 for unparsable input; callers
                // have to handle both.
                return null;
            }

            // Drops everything up to and including the first R, D or I. For example "R02.10.05"
            // becomes "02.10.05" and then Version 2.10.5.
            versionString = _regVersion.Replace(versionString, "$2");
            
            try
            {
                return new Version(versionString);
            }
            catch (Exception ex)
            {
                ExceptionReceiver.Receive(new GenericException(GenericErrorCodes.ArgumentIsWrong, 
                    "GetVersion(versionString: " + versionString + ")", ex));

                // Parse failures are reported and then mapped to 0.0.0, so a malformed version
                // compares as lower than any real one.
                return new Version(0, 0, 0);
            }
        }

        #region Serializer

        /// <summary>
        /// Json serializer for RadioInfo.
        /// </summary>
        private static readonly DataContractJsonSerializer _jsonSerializerRadioInfo = new DataContractJsonSerializer(typeof(RadioInfo));

        /// <summary>
        /// Serialize a radio.
        /// </summary>
        /// <param name="radio">Radio to be serialized.</param>
        /// <returns></returns>
        public static string SerializeRadioInfo(RadioInfo radio)
        {
            using (var ms = new MemoryStream())
            {
                _jsonSerializerRadioInfo.WriteObject(ms, radio);
                
                byte[] bytes = ms.ToArray();
                // The UTF-8 text is taken from the stream's bytes because the serializer writes
                // UTF-8 by default.
                return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// Deserialize a radio.
        /// </summary>
        /// <param name="jsonString">Json string to be deserialized.</param>
        /// <returns></returns>
        public static RadioInfo DeserializeRadioInfo(string jsonString)
        {
            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonString)))
            {
                return _jsonSerializerRadioInfo.ReadObject(ms) as RadioInfo;
            }
        }

        /// <summary>
        /// Serialize radio info to a file.
        /// </summary>
        public static string SerializeRadioInfoToFile(List<RadioInfo> radios, string prefix = null)
        {
            string jsonFilePath = CreateJsonFile("radio", prefix);
            var sbdr = new StringBuilder();
            
            foreach (var radio in radios)
            {
                // One JSON object per line; the reader splits the file with ReadAllLines, so each
                // object has to fit on a single line.
                sbdr.AppendLine(SerializeRadioInfo(radio));
            }

            File.WriteAllText(jsonFilePath, sbdr.ToString());
            return jsonFilePath;
        }

        /// <summary>
        /// Deserialize radio info from a file.
        /// </summary>
        public static List<RadioInfo> DeserializeRadioInfoFromFile(string jsonFilePath)
        {
            var radios = new List<RadioInfo>();

            // A blank line, such as one added by hand, fails to deserialize and throws, so the
            // file format cannot contain empty lines.
            string[] jsonStrings = File.ReadAllLines(jsonFilePath);
            foreach (var jsonString in jsonStrings)
            {
                radios.Add(Utility.DeserializeRadioInfo(jsonString));
            }

            return radios;
        }

        /// <summary>
        /// Json serializer for TemplateInfo.
        /// </summary>
        private static readonly DataContractJsonSerializer _jsonSerializerTemplateInfo = new DataContractJsonSerializer(typeof(TemplateInfo));

        /// <summary>
        /// Serialize a template.
        /// </summary>
        /// <param name="template">Template to be serialized.</param>
        /// <returns></returns>
        public static string SerializeTemplateInfo(TemplateInfo template)
        {
            using (var ms = new MemoryStream())
            {
                _jsonSerializerTemplateInfo.WriteObject(ms, template);

                byte[] bytes = ms.ToArray();
                return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// Deserialize a template.
        /// </summary>
        /// <param name="jsonString">Json string to be deserialized.</param>
        /// <returns></returns>
        public static TemplateInfo DeserializeTemplateInfo(string jsonString)
        {
            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonString)))
            {
                return _jsonSerializerTemplateInfo.ReadObject(ms) as TemplateInfo;
            }
        }

        /// <summary>
        /// Serialize template info to a file.
        /// </summary>
        public static string SerializeTemplateInfoToFile(List<TemplateInfo> templates, string prefix = null)
        {
            string jsonFilePath = CreateJsonFile("template", prefix);
            var sbdr = new StringBuilder();

            foreach (var template in templates)
            {
                sbdr.AppendLine(SerializeTemplateInfo(template));
            }

            File.WriteAllText(jsonFilePath, sbdr.ToString());
            return jsonFilePath;
        }

        /// <summary>
        /// Deserialize template info from a file.
        /// </summary>
        public static List<TemplateInfo> DeserializeTemplateInfoFromFile(string jsonFilePath)
        {
            var templates = new List<TemplateInfo>();
            
            string[] jsonStrings = File.ReadAllLines(jsonFilePath);
            foreach (var jsonString in jsonStrings)
            {
                templates.Add(Utility.DeserializeTemplateInfo(jsonString));
            }

            return templates;
        }

        /// <summary>
        /// Json serializer for Record.
        /// </summary>
        private static readonly DataContractJsonSerializer _jsonSerializerRecord = new DataContractJsonSerializer(typeof(Record));

        /// <summary>
        /// Serialize a record.
        /// </summary>
        /// <param name="record">Record to be serialized.</param>
        /// <returns></returns>
        public static string SerializeRecord(IRecord record)
        {
            using (var ms = new MemoryStream())
            {
                _jsonSerializerRecord.WriteObject(ms, record);

                byte[] bytes = ms.ToArray();
                return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// Deserialize a record.
        /// </summary>
        /// <param name="jsonString">Json string to be deserialized.</param>
        /// <returns></returns>
        public static IRecord DeserializeRecord(string jsonString)
        {
            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonString)))
            {
                // The serializer is built for the concrete Record type, so only Record instances
                // round-trip through IRecord.
                return _jsonSerializerRecord.ReadObject(ms) as Record;
            }
        }

        /// <summary>
        /// Serialize record to a file.
        /// </summary>
        public static string SerializeRecordToFile(IRecordList records, string prefix = null)
        {
            string jsonFilePath = CreateJsonFile("record", prefix);
            var sbdr = new StringBuilder();

            foreach (var record in records.Items)
            {
                sbdr.AppendLine(SerializeRecord(record));
            }

            File.WriteAllText(jsonFilePath, sbdr.ToString());
            return jsonFilePath;
        }

        /// <summary>
        /// Deserialize records from a file.
        /// </summary>
        public static List<IRecord> DeserializeRecordFromFile(string jsonFilePath)
        {
            var records = new List<IRecord>();

            string[] jsonStrings = File.ReadAllLines(jsonFilePath);
            foreach (var jsonString in jsonStrings)
            {
                records.Add(Utility.DeserializeRecord(jsonString));
            }

            return records;
        }

        /// <summary>
        /// Create a json file path.
        /// </summary>
        /// <param name="prefixes">File prefixes.</param>
        /// <returns></returns>
        private static string CreateJsonFile(params string[] prefixes)
        {
            // The path is relative, so the Result folder is created under the process's current
            // working directory.
            Directory.CreateDirectory(ResultFolder);
            string jsonFilePath = string.Empty;
            // For example prefixes ("radio", null) at 2:05 PM give "Result\radio__2-05PM" on Windows
            // ("Result/radio__2-05PM" under Mono); a null prefix still adds an extra underscore.
            string prefix = Path.Combine(ResultFolder, string.Join("_", prefixes)) + "_" +
                System.DateTime.Now.ToShortTimeString().Replace(":", "-").Replace(" ", string.Empty);

            // Adds _1, _2 and so on until the name is free, so two saves in the same minute do not
            // overwrite each other; the check is not atomic against other processes.
            int num = 0;
            do 
            {
                jsonFilePath = (num > 0) ? (string.Format("{0}_{1}{2}", prefix, num, JsonExtension)) : (prefix + JsonExtension);
                num++;
            } while (File.Exists(jsonFilePath));

            return jsonFilePath;
        }

        #endregion Serializer

        #region Member
        /// <summary>
        /// version regex
        /// </summary>
        private static readonly Regex _regVersion = new Regex("([RDI])(.+)", RegexOptions.Compiled);
        #endregion Member
    }
}
