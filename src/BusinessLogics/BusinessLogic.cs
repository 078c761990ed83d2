/*
 * Runs each radio or template through the shared Analyzer and gathers the outcome into a record
 * list. Every input item is wrapped in a Record. The Analyzer makes a parser for it and runs all
 * checkers, which write failure reasons onto the record. Only failing records are kept. An item
 * whose wrapping or analysis throws is counted as undetermined instead, and its exception goes to
 * ExceptionReceiver, so one bad item does not stop the loop.
 */
using System;
using System.Collections.Generic;
using Pritatro.RmConfigModeReadinessHelper.BusinessLogics.RecordAnalyzer;
using Pritatro.RmConfigModeReadinessHelper.Diagnostics;

namespace Pritatro.RmConfigModeReadinessHelper.BusinessLogics
{
    internal class BusinessLogic : IBusinessLogic
    {
        public IRecordList Analyze(List<RadioInfo> radios)
        {
            List<IRecord> failedRecords = new List<IRecord>();
            int undeterminedRecordsCount = 0;
            // A null list is reported rather than thrown, and the result is an empty list with a
            // count of zero.
            if (radios == null)
            {
                ExceptionReceiver.Receive(new GenericException(GenericErrorCodes.ArgumentIsNull, "Analyze(radios)"));
            }
            else
            {
                foreach (RadioInfo radio in radios)
                {
                    try
                    {
                        Record record = new Record(radio);
                        // Records that pass every check are left out; failedRecords holds failures
                        // only.
                        if (!Analyzer.Instance.Analyze(record))
                        {
                            failedRecords.Add(record);
                        }
                    }
                    catch (Exception exception)
                    {
                        // Counted, not added to the failed list: three radios where one throws and
                        // one fails give one item and a count of one.
                        ++undeterminedRecordsCount;
                        ExceptionReceiver.Receive(exception);
                    }
                }
            }

            return new RecordList(failedRecords, undeterminedRecordsCount);
        }

        public IRecordList Analyze(List<TemplateInfo> templates)
        {
            List<IRecord> failedRecords = new List<IRecord>();
            int undeterminedRecordsCount = 0;
            if (templates == null)
            {
                ExceptionReceiver.Receive(new GenericException(GenericErrorCodes.ArgumentIsNull, "Analyze(templates)"));
            }
            else
            {
                foreach (TemplateInfo template in templates)
                {
                    try
                    {
                        Record record = new Record(template);
                        if (!Analyzer.Instance.Analyze(record))
                        {
                            failedRecords.Add(record);
                        }
                    }
                    catch (Exception exception)
                    {
                        ++undeterminedRecordsCount;
                        ExceptionReceiver.Receive(exception);
                    }
                }
            }

            return new RecordList(failedRecords, undeterminedRecordsCount);
        }
    }
}
