/*
 * Decides a record's product family from its model number and fails records whose model matches no
 * known family. The family the record reports is kept if its pattern matches; otherwise every
 * pattern is tried. Either way the result is stored on the parser for ModelCodeplugVersionChecker,
 * which runs later in the chain.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Pritatro.RmConfigModeReadinessHelper.BusinessLogics.RecordParsers;
using Pritatro.RmConfigModeReadinessHelper.Diagnostics;

namespace Pritatro.RmConfigModeReadinessHelper.BusinessLogics.RecordAnalyzer
{
    internal class ModelNumberChecker : IRecordChecker
    {
        /// <summary>
        /// Each pattern fixes a prefix and a length; for example, H55 plus nine characters is a
        /// twelve-character Matrix number. For an M27 number the sixth character decides: R means
        /// MatrixRepeater and anything else means Matrix.
        /// </summary>
        internal static readonly Dictionary<ProductFamily, Regex> FamilyModelNumberRegMap = new Dictionary<ProductFamily, Regex>()
        {
            {ProductFamily.Matrix, new Regex(@"(^H55.{9}$)|(^M27.{2}[^R].{6}$)", RegexOptions.Compiled | RegexOptions.Singleline)},
            {ProductFamily.MatrixRepeater, new Regex(@"(^M27.{2}[R].{6}$)|(^T3.{4}$)", RegexOptions.Compiled | RegexOptions.Singleline)},
            {ProductFamily.Paradise, new Regex(@"(^H(56|02|81|69).{9}$)|(^M(28|02).{9}$)|(^H88.{2}D.{6}$)", RegexOptions.Compiled | RegexOptions.Singleline)},
            {ProductFamily.ParadiseLight, new Regex(@"(^H(01|87).{9}$)|(^M(01).{9}$)|(^H88.{2}[^D].{6}$)", RegexOptions.Compiled | RegexOptions.Singleline)},
            {ProductFamily.ParadiseRepeater, new Regex(@"(^R10.{9}$)|(^R11.{9}$)|(^T8.{4}$)", RegexOptions.Compiled | RegexOptions.Singleline)},
        };

        #region IRecordChecker
        public bool Check(IRecordParser recordParser)
        {
            bool isPassed = true;

            var record = recordParser.Record;
            var productFamily = recordParser.GetProductFamily();
            string modelNumber = recordParser.GetModelNumber();
            // An empty or null model number passes and leaves the calculated family unset.
            if (!string.IsNullOrEmpty(modelNumber))
            {
                // checks one by one to find the family matched
                bool isFamilyMatched = false;
                if (productFamily != null)
                {
                    var toBeAnalyzedFamily = (ProductFamily)productFamily;
                    recordParser.ProductFamilyCalculatedFromModelNumber = toBeAnalyzedFamily;

                    Regex regex;
                    // A reported family missing from the map, such as APX, counts as unmatched and
                    // falls through to the search.
                    isFamilyMatched = FamilyModelNumberRegMap.TryGetValue(toBeAnalyzedFamily, out regex) &&
                                      regex.IsMatch(modelNumber);
                }

                if (!isFamilyMatched)
                {
                    // The searched result replaces the reported family: a record reported as
                    // Paradise with model H5500000000X is stored as Matrix and passes.
                    var calculatedFamily = ReviseProductFamily(modelNumber);
                    recordParser.ProductFamilyCalculatedFromModelNumber = calculatedFamily;
                    if (ProductFamily.None == calculatedFamily)
                    {
                        record.AnalysisResult.AddFailureReason(FailureReasons.ModelNotSupported, null);
                        isPassed = false;
                    }
                }
            }

            return isPassed;
        }
        #endregion

        /// <summary>
        /// Returns the first family in the map's enumeration whose pattern matches, or None when
        /// none does.
        /// </summary>
        private static ProductFamily ReviseProductFamily(string modelNumber)
        {
            if (string.IsNullOrEmpty(modelNumber))
            {
                return ProductFamily.None;
            }

            foreach (var iter in FamilyModelNumberRegMap)
            {
                if (iter.Value.IsMatch(modelNumber))
                {
                    return iter.Key;
                }
            }

            return ProductFamily.None;
        }
    }
}
