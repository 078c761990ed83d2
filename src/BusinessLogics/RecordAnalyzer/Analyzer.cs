/*
 * Keeps one shared instance that runs a fixed chain of checkers over a record, through a parser
 * made for that record.
 */
using System.Collections.Generic;
using Pritatro.RmConfigModeReadinessHelper.BusinessLogics.RecordParsers;
using Pritatro.RmConfigModeReadinessHelper.Diagnostics;

namespace Pritatro.RmConfigModeReadinessHelper.BusinessLogics.RecordAnalyzer
{
    internal class Analyzer
    {
        /// <summary>
        /// Order matters: ModelNumberChecker sets ProductFamilyCalculatedFromModelNumber on the
        /// parser, and ModelCodeplugVersionChecker reads it after.
        /// </summary>
        private readonly List<IRecordChecker> _checkers = new List<IRecordChecker>()
        {
            new JobStatusChecker(),
            new PendingChangeChecker(),
            new ModelNumberChecker(),
            new ModelCodeplugVersionChecker()
        };

        public static Analyzer Instance { get; }

        static Analyzer()
        {
            Instance = new Analyzer();
        }

        #region methods
        private Analyzer() { }
        #endregion

        public bool Analyze(IRecord record)
        {
            bool isPassed = true;            
            var parser = record.CreateParser();
            // When the parser reports no need for analysis, the record passes with no checks run.
            if (parser.NeedAnalyze)
            {
                foreach (var checker in _checkers)
                {
                    // &= still calls every checker after a failure, so all failure reasons are
                    // recorded on the record.
                    isPassed &= checker.Check(parser);
                }
            }

            return isPassed;
        }
    }
}
