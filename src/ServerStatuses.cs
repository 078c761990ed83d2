/*
 * States of the server database and of the server instances that were found.
 */
using System;

namespace Pritatro.RmConfigModeReadinessHelper
{
    [Serializable]
    internal enum ServerDbStatuses
    {
        Unknown,
        Found,
        NotFound
    }

    [Serializable]
    [Flags]
    internal enum ServerInstanceStatuses
    {
        None = 0,
        R1DotXServerInstanceFound = 1 << 0,
        R2DotXServerInstanceFound = 1 << 1,
        /// <summary>
        /// Both bits set, value 3, when both instance kinds are found.
        /// </summary>
        BothR1DotXR2DotXServerInstanceFound = (R1DotXServerInstanceFound | R2DotXServerInstanceFound),
    }
}
