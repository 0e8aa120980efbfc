/*
 * Drives a native HMI simulator DLL loaded at run time. Init loads the library, resolves its
 * exported entry points into delegates and passes the DLL a struct with the binary file name and
 * four callbacks. Each callback forwards to a public event and answers CBERR_FAILED when that
 * event has no subscriber. Start, KeyPressed and SetParameterById then call into the loaded DLL.
 * Close calls the DLL's close entry, frees the library and clears the delegates, and Init calls
 * Close first, so re-initialising replaces the earlier module.
 */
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
    /// Offsets step by 4 bytes for 32-bit pointers: the file-name string pointer at 0, then four
    /// function pointers at 4, 8, 12 and 16, making 20 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct HMIInitStruct
    {
        [MarshalAs(UnmanagedType.LPStr)]
        [FieldOffset(0)]
        public String fileName;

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
    /// Failure record the DLL fills through the GetFailures callback: an id, three ANSI timestamp
    /// strings, and one 4-byte slot at offset 16.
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
        /// failureCount, failureData and failureStatus all sit at offset 16, so they are three
        /// readings of the same four bytes, and writing one changes the others.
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

    public enum HMIFailureStatusEnum
    {
        /// <summary>
        /// Each status is a separate bit, so a status value can be tested with a bitwise AND.
        /// </summary>
        FAILURE_NOTPENDING   = 0x00000001,
        FAILURE_OCCURRED     = 0x00000002,
        FAILURE_ACKNOWLEDGED = 0x00000004,
        FAILURE_CLEARED      = 0x00000008
    };

    public enum HMIKeys
    {
        /// <summary>
        /// Each key is a separate bit, and 0 means no key; KeyPressed passes the value to the DLL
        /// as a UInt32 unchanged.
        /// </summary>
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
        IKEY_FUNC = 0x1000,
        IKEY_TOGGLE_SIMULATOR_KBD = 0x2000
    };

    /// <summary>Return codes of the simulator's init call; I_RET_ERR_LOAD: the simulator DLL or one of its entry points could not be loaded.</summary>
    public enum HMIInitErrorEnum
    {
        I_RET_OK = 0,
        I_RET_ERR_LOAD = 0xFF
    };

    /// <summary>Return codes of the callbacks the simulator calls.</summary>
    public enum HMICallbackErrorEnum
    {
        CBERR_OK = 0,
        CBERR_FAILED = 1
    };

    /// <summary>Return codes of the simulator's service calls.</summary>
    public enum HMIServiceErrorEnum
    {
        SRV_OK = 0,
        SRV_FAILED = 1
    };

    /// <summary>
    /// The one simulator instance: loads the simulator DLL shipped in the firmware zip file, passes it the
    /// binary file and the callbacks, and forwards the callbacks as events.
    /// </summary>
    public class HMIWrapper
    {
        /// <summary>
        /// Signatures of the DLL exports; Entry converts each resolved address into one of these.
        /// </summary>
        private delegate UInt16 InitDelegate(ref HMIInitStruct init);
        private delegate UInt16 VoidDelegate();
        private delegate UInt16 KeyDelegate(UInt32 key);
        private delegate UInt16 SetParameterDelegate(UInt32 id, UInt32 value);

        [DllImport("kernel32", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern IntPtr LoadLibrary(string fileName);

        [DllImport("kernel32", CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern IntPtr GetProcAddress(IntPtr module, string procName);

        [DllImport("kernel32")]
        private static extern bool FreeLibrary(IntPtr module);

        /// <summary>
        /// Sole instance, since the constructor is private; all loaded-module state lives on it.
        /// </summary>
        public static readonly HMIWrapper Instance = new HMIWrapper();

        public event CallBackParameterChanged ParameterChanged;
        public event CallBackGetFailures GetFailures;
        public event CallBackAckFailures AckFailures;
        public event CallBackGetDisplayText DislayTextChanged;

        /// <summary>
        /// IntPtr.Zero means no DLL is loaded; Close relies on this to return early.
        /// </summary>
        private IntPtr mModule = IntPtr.Zero;
        // keep the callback delegates alive while the DLL may call them
        private CallBackParameterChanged mCbParamChanged;
        private CallBackGetFailures mCbGetFailures;
        private CallBackAckFailures mCbAckFailures;
        private CallBackGetDisplayText mCbGetDisplayText;
        /// <summary>
        /// These stay null until Init resolves them, which makes Start and KeyPressed do nothing
        /// before a successful Init and after Close.
        /// </summary>
        private VoidDelegate mStart, mClose;
        private KeyDelegate mKeyPressed;
        private SetParameterDelegate mSetParameter;

        private HMIWrapper()
        {
        }

        /// <summary>Loads the simulator DLL and initialises it with the binary file; returns an HMIInitErrorEnum code.</summary>
        public UInt16 Init(string binFile, string dllFile)
        {
            // Releases any module from an earlier Init, so two DLLs are never held at once.
            Close();
            try
            {
                mModule = LoadLibrary(dllFile);
                // LoadLibrary reports failure by returning zero rather than throwing.
                if (mModule == IntPtr.Zero)
                    return (UInt16)HMIInitErrorEnum.I_RET_ERR_LOAD;
                // A missing export makes Entry throw EntryPointNotFoundException, which the catch
                // below turns into I_RET_ERR_LOAD after unloading the module.
                InitDelegate init = Entry<InitDelegate>("HMI_Init");
                mStart = Entry<VoidDelegate>("HMI_Start");
                mClose = Entry<VoidDelegate>("HMI_Close");
                mKeyPressed = Entry<KeyDelegate>("HMI_KeyPressed");
                mSetParameter = Entry<SetParameterDelegate>("HMI_SetParameterById");
                // The lambdas read the event when the DLL calls them, so handlers added after Init
                // are still reached.
                mCbParamChanged = (id, value) => ParameterChanged != null ? ParameterChanged(id, value) : (UInt16)HMICallbackErrorEnum.CBERR_FAILED;
                mCbGetFailures = (ref HMIFailureStruct failure, UInt32 id) => GetFailures != null ? GetFailures(ref failure, id) : (UInt16)HMICallbackErrorEnum.CBERR_FAILED;
                mCbAckFailures = id => AckFailures != null ? AckFailures(id) : (UInt16)HMICallbackErrorEnum.CBERR_FAILED;
                mCbGetDisplayText = text => DislayTextChanged != null ? DislayTextChanged(text) : (UInt16)HMICallbackErrorEnum.CBERR_FAILED;
                // The code returned by the DLL's HMI_Init is passed back unchanged.
                return CallInit(init, binFile);
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException || e is BadImageFormatException || e is TypeLoadException)
            {
                Close();
                return (UInt16)HMIInitErrorEnum.I_RET_ERR_LOAD;
            }
        }

        public void Start()
        {
            mStart?.Invoke();
        }

        /// <summary>Stops the simulator and unloads its DLL; does nothing when none is loaded.</summary>
        public void Close()
        {
            if (mModule == IntPtr.Zero)
                return;
            // The DLL's close entry must run before FreeLibrary, because the function pointer is
            // no longer valid once the library is unloaded.
            mClose?.Invoke();
            FreeLibrary(mModule);
            mModule = IntPtr.Zero;
            mStart = mClose = null;
            mKeyPressed = null;
            mSetParameter = null;
        }

        public void KeyPressed(HMIKeys key)
        {
            mKeyPressed?.Invoke((UInt32)key);
        }

        /// <summary>Writes a parameter value into the simulator; throws when the simulator refuses it.</summary>
        public void SetParameterById(UInt32 id, UInt32 value, string parameterId)
        {
            // Unlike Start and KeyPressed, which quietly do nothing when no DLL is loaded, this
            // throws.
            if (mSetParameter == null)
                throw new InvalidOperationException("HMI simulator not initialised.");
            UInt16 result = mSetParameter(id, value);
            // parameterId is used only in the error text; the DLL receives only the numeric id and
            // value.
            if (result != (UInt16)HMIServiceErrorEnum.SRV_OK)
                throw new InvalidOperationException("HMI simulator refused parameter " + parameterId + " (code " + result + ").");
        }

        // HMIInitStruct's layout needs a 32-bit process; elsewhere its type fails to load here.
        private UInt16 CallInit(InitDelegate init, string binFile)
        {
            // Passes the callbacks stored in fields rather than new lambdas, so the pointers the
            // DLL receives belong to delegates the wrapper still holds.
            HMIInitStruct initStruct = new HMIInitStruct { fileName = binFile, cbParamChanged = mCbParamChanged, cbGetFailures = mCbGetFailures, cbAckFailures = mCbAckFailures, cbGetDisplayText = mCbGetDisplayText };
            return init(ref initStruct);
        }

        private T Entry<T>(string name) where T : class
        {
            IntPtr proc = GetProcAddress(mModule, name);
            if (proc == IntPtr.Zero)
                throw new EntryPointNotFoundException(name);
            // Turns the raw export address into a managed delegate of type T that can be invoked
            // directly.
            return Marshal.GetDelegateForFunctionPointer(proc, typeof(T)) as T;
        }
    }
}
