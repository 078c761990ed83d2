/*
 * Product families as distinct bits. Only Matrix, Paradise, ParadiseLight and their repeaters have
 * model patterns and minimum codeplug versions.
 */
using System;
using System.Runtime.Serialization;

namespace Pritatro.RmConfigModeReadinessHelper
{
    [DataContract]
    [Flags]
    internal enum ProductFamily
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        APX = 1,
        [EnumMember]
        Matrix = 1 << 1,
        [EnumMember]
        Paradise = 1 << 2,
        [EnumMember]
        Phoenix = 1 << 3,
        [EnumMember]
        MatrixRepeater = 1 << 4,
        [EnumMember]
        ParadiseRepeater = 1 << 5,
        [EnumMember]
        Denali = 1 << 6,
        [EnumMember]
        ParadiseLight = 1 << 7,
        [EnumMember]
        PBB = 1 << 8,
        [EnumMember]
        DMR3Controller = 1 << 9,
        [EnumMember]
        MNIS = 1 << 10,
        /// <summary>
        /// int.MaxValue sets every bit except the sign bit, so it covers every family above.
        /// </summary>
        [EnumMember]
        Any = int.MaxValue,
    }
}
