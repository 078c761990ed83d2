using System.Collections.Generic;
using System.ComponentModel;
using Pritatro.RmConfigModeReadinessHelper.BusinessLogics;

namespace Pritatro.RmConfigModeReadinessHelper
{
    class Controller
    {

        #region constructor

        RMDBAccessor dbAccessor;
        public Controller()
        {
            dbAccessor = new RMDBAccessor();
        }
        #endregion

        /// <summary>
        /// Get the radio object properties as list of string to display as grid column
        /// </summary>
        /// <returns>properties of radio</returns>
        public List<string> GetRadioColumns()
        {
            List<string> strings = new List<string>();
            // Column names come from the property descriptors of an empty RadioResultItem, so they
            // follow its public properties.
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(new RadioResultItem());
            foreach (PropertyDescriptor pd in properties)
            {
                strings.Add(pd.Name);
            }
            return strings;
        }

        private List<RadioResultItem> ConvertRecord(List<IRecord> radios)
        {
            List<RadioResultItem> resultRadios = new List<RadioResultItem>();
            // The foreach casts each IRecord to Record; any other IRecord implementation throws an
            // InvalidCastException here.
            foreach (Record radio in radios)
            {
                // Null text fields become empty strings for the grid; the analysis result and
                // comment may still be null.
                resultRadios.Add(new RadioResultItem(radio.Radio.SerialNumber != null ? radio.Radio.SerialNumber : string.Empty,
                                                     radio.Radio.ModelNumber != null ? radio.Radio.ModelNumber : string.Empty,
                                                     radio.Radio.RadioAlias != null ? radio.Radio.RadioAlias : string.Empty,                                                     
                                                     radio.Radio.FirmwareVersion != null ? radio.Radio.FirmwareVersion : string.Empty, // radio firmware
                                                     radio.Radio.CurrentCodeplugVersion != null ? radio.Radio.CurrentCodeplugVersion : string.Empty,
                                                     radio.Radio.TemplateName != null ? radio.Radio.TemplateName : string.Empty,
                                                     radio.AnalysisResult,
                                                     radio.Radio.Comment));
                                                     
            }
            return resultRadios;
        }

        /// <summary>
        /// Analyze the db and get the result
        /// </summary>
        /// <returns>The analysis result of the db</returns>
        public DBAnalysisResult AnalyzeDatabase()
        {
            DBAnalysisResult dbResult = null;
            try
            {
                // Determine instance status and db status based on the RM Server version
                ServerStatus status = dbAccessor.AnalyzeRmServerStatus();

                // If unable to analyze data then that means unable to find the installed database.
                if (!status.AbleToAnalyze)
                {
                    // Send back the instance and db status to analyze why during UI review
                    dbResult = new DBAnalysisResult(status);
                }
                else
                {
                    // RM DB found we can analyze get the radio and template information
                    List<RadioInfo> radios = dbAccessor.GetTemplateModeRadioInfo();

                    List<TemplateInfo> templates = dbAccessor.GetTemplateInfo();

                    // Create the business logic object to analyze the data
                    BusinessLogic businessLogic = new BusinessLogic();

                    // Analyze the radios
                    IRecordList radiosAnalysed = businessLogic.Analyze(radios);

                    // Analyze the templates
                    IRecordList templatesAnalysed = businessLogic.Analyze(templates);

                    // Ensure that the analysis was done correctly.
                    if (radiosAnalysed != null && templatesAnalysed != null)
                    {
                        // The total radio count is taken from the query result, not from the
                        // analysed list, so it includes unanalysed radios.
                        dbResult = new DBAnalysisResult(status, ConvertRecord(radiosAnalysed.Items), templatesAnalysed.Count, radios.Count, radiosAnalysed.UnanalyzedRecordsCount, templatesAnalysed.UnanalyzedRecordsCount);
                    }
                    else
                    {
                        dbResult = new DBAnalysisResult(status);
                    }
                }
            }
            catch // Pass the error back to the UI for display
            {
                // Rethrowing with throw keeps the original stack trace for the UI.
                throw;
            }

            return dbResult;
        }
    }
}
