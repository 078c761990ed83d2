/*
 * Compares a record's codeplug version with a minimum for its product family. It uses the family
 * that ModelNumberChecker worked out earlier in the same run. Families absent from the table fail
 * as unsupported.
 */
using System;
using System.Collections.Generic;
using Pritatro.RmConfigModeReadinessHelper.BusinessLogics.RecordParsers;

namespace Pritatro.RmConfigModeReadinessHelper.BusinessLogics.RecordAnalyzer
{
    internal class ModelCodeplugVersionChecker : IRecordChecker
    {
        /// <summary>
        /// new Version(13, 2) leaves Build and Revision undefined, and undefined compares lower
        /// than any defined value, so 13.2.0 meets the Matrix minimum while 13.1 does not.
        /// </summary>
        private static readonly Dictionary<ProductFamily, Version> _minimumVersionPerFamily = new Dictionary<ProductFamily, Version>()
        {
            {ProductFamily.Matrix, new Version(13, 2)},
            {ProductFamily.MatrixRepeater, new Version(14, 0)},
            {ProductFamily.Paradise, new Version(7, 7)},
            {ProductFamily.ParadiseLight, new Version(7, 7)},
            {ProductFamily.ParadiseRepeater, new Version(1, 0)},
        };

        #region IRecordChecker
        public bool Check(IRecordParser recordParser)
        {
            bool isPassed = true;

            var record = recordParser.Record;
            var productFamily = recordParser.ProductFamilyCalculatedFromModelNumber;
            // Null when ModelNumberChecker found no model number, and then this check passes.
            if (productFamily != null)
            {
                Version version;
                // ProductFamily.None, stored when no model pattern matched, also lands here.
                if (!_minimumVersionPerFamily.TryGetValue((ProductFamily)productFamily, out version))
                {
                    record.AnalysisResult.AddFailureReason(FailureReasons.ModelNotSupported, null);
                    isPassed = false;
                }
                else
                {
                    Version codeplugVersion = recordParser.GetCodeplugVersion();
                    // A missing version passes. A Paradise codeplug at 7.6 is below 7.7 and fails,
                    // with 7.7 attached as the required minimum.
                    if (codeplugVersion != null && codeplugVersion < version)
                    {
                        record.AnalysisResult.AddFailureReason(FailureReasons.CodeplugVersionNotSupported, version);
                        isPassed = false;
                    }
                }
            }

            return isPassed;
        }
        #endregion
    }
}
