using System;
using System.Runtime.InteropServices;
using System.Security;

namespace DRASATOR.LevelControlLib.OCX.HMISimulator.HMIWrapper
{
    public delegate UInt16 CallBackParameterChanged(UInt32 id, UInt32 value);
    public delegate UInt16 CallBackGetFailures(ref HMIFailureStruct failure, UInt32 id);
    public delegate UInt16 CallBackAckFailures(UInt32 id);
    public delegate UInt16 CallBackGetDisplayText(String displayText);

    /// <summary>
    /// The explicit 4-byte offsets assume 32-bit pointers; in a 64-bit process the string and
    /// delegate fields would overlap.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct HMIInitStruct
    {
        [MarshalAs(UnmanagedType.LPStr)]
        [FieldOffset(0)]
        public String fileName;

        /// <summary>
        /// The delegates must be kept alive by the caller for as long as native code may call them,
        /// or the garbage collector may collect them.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        [FieldOffset(4)]
        public CallBackParameterChanged cbParamChanged;

        [MarshalAs(UnmanagedType.FunctionPtr)]
        [FieldOffset(8)]
        public CallBackGetFailures cbGetFailures;

        [MarshalAs(UnmanagedType.FunctionPtr)]
        [FieldOffset(12)]
        public CallBackAckFailures cbAckFailures;

        [MarshalAs(UnmanagedType.FunctionPtr)]
        [FieldOffset(16)]
        public CallBackGetDisplayText cbGetDisplayText;
    };

    /// <summary>
    /// The three last fields share offset 16, so count, data and status are alternate views of the
    /// same 4 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct HMIFailureStruct
    {
        [MarshalAs(UnmanagedType.U4)]
        [FieldOffset(0)]
        public UInt32 failureId;

        [MarshalAs(UnmanagedType.LPStr)]
        [FieldOffset(4)]
        public String timeStampFailureOccured;

        [MarshalAs(UnmanagedType.LPStr)]
        [FieldOffset(8)]
        public String timestampFailureAcknowledged;

        [MarshalAs(UnmanagedType.LPStr)]
        [FieldOffset(12)]
        public String timestampFailureCleared;

        /// <summary>
        /// Marshalled as I4 into a UInt32, so values above Int32.MaxValue cannot round-trip.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        [FieldOffset(16)]
        public UInt32 failureCount;

        [MarshalAs(UnmanagedType.U4)]
        [FieldOffset(16)]
        public UInt32 failureData;

        [MarshalAs(UnmanagedType.I4)]
        [FieldOffset(16)]
        public HMIFailureStatusEnum failureStatus;
    };

    /// <summary>
    /// Single-bit values, so a status can be tested with bit masks.
    /// </summary>
    public enum HMIFailureStatusEnum
    {
        FAILURE_NOTPENDING   = 0x00000001,
        FAILURE_OCCURRED     = 0x00000002,
        FAILURE_ACKNOWLEDGED = 0x00000004,
        FAILURE_CLEARED      = 0x00000008
    };

    /// <summary>
    /// Each key has its own bit, so several keys can be combined in one value.
    /// </summary>
    public enum HMIKeys
    {
        IKEY_NO = 0x0,
        IKEY_UP = 0x1,
        IKEY_DOWN = 0x2,
        IKEY_ESC = 0X4,
        IKEY_OK = 0x8,
        IKEY_HELP = 0x10,
        IKEY_OPERATION = 0x20,
        IKEY_DIAGNOSES = 0x40,
        IKEY_SETTINGS = 0x80,
        IKEY_INFO = 0x100,
        IKEY_MANUAL = 0x200,
        IKEY_OFF = 0x400,
        IKEY_AUTO = 0x800,
        IKEY_FUNC = 0x1000
    };
}
