/*
 * Declares the mouse message codes, the hook kind, the native record layouts and the callback
 * signature that MouseHookHelper exchanges with the Windows hook API.
 */
using System;
using System.Runtime.InteropServices;

namespace DRASATOR.ExtensionPlugIn.ComInterfaces.Helper
{
    #region Enums

    public enum MouseMessage
    {
        LButtonDown = 0x0201,
        RButtonDown = 0x0204,
        MButtonDown = 0x0207,
        XButtonDown = 0x020B,
        LButtonUp = 0x0202
    }

    internal enum HookType
    {
        LowLevelMouse = 14
    }
    #endregion Enums

    #region Structs

    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int x;
        public int y;
    }
    /// <summary>
    /// Marshal.PtrToStructure reads this from the hook's lParam. C# lays structs out sequentially
    /// by default, so the field order and types must keep matching the native record.
    /// </summary>
    internal struct MouseLowLevelHookStruct
    {
        public POINT pt;
        public uint mouseData;
        public uint flags;
        public uint time;
        public IntPtr dwExtraInfo;
    }
    #endregion Structs

    #region Delegates

    [UnmanagedFunctionPointer(CallingConvention.Winapi)]
    internal delegate IntPtr HookProc(
    int nCode,
    UIntPtr wParam,
    IntPtr lParam);

    #endregion Delegates

}
