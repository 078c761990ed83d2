/*
 * Error codes used as event log ids and shown as [#code]. Their names are also the keys used to
 * look up resource text.
 */
using System.Diagnostics.CodeAnalysis;

namespace Pritatro.RmConfigModeReadinessHelper.Diagnostics
{
    internal enum GenericErrorCodes
    {
        GnericError = 1,
        ArgumentIsNull = 100,
        /// <summary>
        /// Implicit values continue from 100: this is 101 and the next is 102.
        /// </summary>
        ArgumentIsWrong,
        ArgumentFormatIsWrong,
        ResultIsNull = 103,
        QueryTemplateModeRadioInfoFailed = 300,
        QueryTemplateInfoFailed,
        FailedToListSQLInstance,
        QueryRMVersionFailed,
        WmiHandlingFailed,
        CheckRmDdIsExistedFailed,
        SortIssue = 400,
    }
}
