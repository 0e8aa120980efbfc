/*
 * Wraps two native Windows libraries, imported by export ordinal, behind static methods that share
 * one process-wide service handle in mAPI_instance. Connect creates the handle if none exists,
 * sets the slave id, opens the serial link with fixed settings and then reads the program id. Read
 * and Write pick the typed native call that matches an EasyKitParameterType and convert the value
 * to or from a string. Disconnect closes the link, destroys the handle and resets the field, so
 * the next Connect starts from scratch. After each native call Marshal.GetLastWin32Error is read,
 * and the outcome of every step is traced to a lazily created "IOResults" logger.
 */
using System;
using System.Runtime.InteropServices;
using Ixmetia.DTMKit.Trace;
using DRASATOR.EasyKit.ParameterMapper;


namespace DRASATOR.EasyKit.Communication
{
    /// <summary>
    /// Every member is static, so all callers share the same handle and connection settings, and
    /// only one native instance exists at a time.
    /// </summary>
    public class EasyKitAPI
    {
        #region Easykit API import from service_modbus_svc.dll

        /// <summary>
        /// Connect a service instance.
        /// </summary>
        /// <param name="service">service Instance</param>
        /// <param name="comport">Comport as 8-bit-character string</param>
        /// <param name="baudrate">Baudrate ID</param>
        /// <param name="parity">ID of parity, see easykit commmunication documentation</param>
        /// <param name="dataBits">ID of databits, see easykit commmunication documentation</param>
        /// <param name="stopBits">ID of stopbits, see easykit commmunication documentation</param>
        /// <param name="flowControl">ID of flowControl, see easykit commmunication documentation</param>
        /// <param name="latency">Must be true</param>
        /// <returns>true on connection successfull established, otherwise false</returns>
        [DllImport("service_modbus_svc.dll", EntryPoint = "#68", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern bool Connect_API(IntPtr service, string comport, uint baudrate, uint parity, uint dataBits, uint stopBits, uint flowControl, bool latency);

        /// <summary>
        /// Returns the handle that every other import takes as its first argument; this class uses
        /// IntPtr.Zero to mean that no instance exists.
        /// </summary>
        [DllImport("service_modbus_svc.dll", EntryPoint = "#69", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern IntPtr CreateServiceInstance_API();


        /// <summary>
        /// Called only from the finally block of Disconnect.
        /// </summary>
        [DllImport("service_modbus_svc.dll", EntryPoint = "#70", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern void DestroyServiceInstance_API(IntPtr service);


        [DllImport("service_modbus_svc.dll", EntryPoint = "#71", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern bool Disconnect_API(IntPtr service);


        /// <summary>
        /// The slave id is a single byte; SetSlaveID always passes API_SLAVE_ID.
        /// </summary>
        [DllImport("service_modbus_svc.dll", EntryPoint = "#72", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern bool SetSlaveID_API(IntPtr service, byte slaveID);


        /// <summary>
        /// From here on the imports come from plugin_service.dll and take the same handle; the
        /// program id comes back through the ref argument.
        /// </summary>
        [DllImport("plugin_service.dll", EntryPoint = "#1", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern bool GetProgramID_API(IntPtr service, ref uint id);


        /// <summary>
        /// Write imports take the parameter id as a 16-bit value, which is why the communication
        /// manager narrows the mapped identifier with Convert.ToUInt16 before calling Write.
        /// </summary>
        [DllImport("plugin_service.dll", EntryPoint = "#13", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern bool Write_API_Bool(IntPtr service, UInt16 id, bool value);

        [DllImport("plugin_service.dll", EntryPoint = "#14", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern bool Write_API_Double(IntPtr service, UInt16 id, Double value);

        [DllImport("plugin_service.dll", EntryPoint = "#15", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern bool Write_API_Float(IntPtr service, UInt16 id, double value);

        [DllImport("plugin_service.dll", EntryPoint = "#16", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern bool Write_API_Int16(IntPtr service, UInt16 id, Int16 value);

        [DllImport("plugin_service.dll", EntryPoint = "#17", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern bool Write_API_Int32(IntPtr service, UInt16 id, Int32 value);

        [DllImport("plugin_service.dll", EntryPoint = "#18", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern bool Write_API_Int64(IntPtr service, UInt16 id, Int64 value);

        [DllImport("plugin_service.dll", EntryPoint = "#19", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern bool Write_API_Int8(IntPtr service, UInt16 id, byte value);

        [DllImport("plugin_service.dll", EntryPoint = "#20", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern bool Write_API_UInt16(IntPtr service, UInt16 id, UInt16 value);

        [DllImport("plugin_service.dll", EntryPoint = "#21", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern bool Write_API_UInt32(IntPtr service, UInt16 id, UInt32 value);

        [DllImport("plugin_service.dll", EntryPoint = "#22", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern bool Write_API_UInt64(IntPtr service, UInt16 id, UInt64 value);

        [DllImport("plugin_service.dll", EntryPoint = "#23", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern bool Write_API_UInt8(IntPtr service, UInt16 id, Byte value);


        /// <summary>
        /// Read imports report success as a bool and deliver the value through the ref argument, so
        /// C# requires the managed local to be initialised before each call.
        /// </summary>
        [DllImport("plugin_service.dll", EntryPoint = "#2", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern bool Read_API_Bool(IntPtr service, UInt16 id, ref bool value);

        [DllImport("plugin_service.dll", EntryPoint = "#3", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern bool Read_API_Double(IntPtr service, UInt16 id, ref Double value);

        [DllImport("plugin_service.dll", EntryPoint = "#4", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern bool Read_API_Float(IntPtr service, UInt16 id, ref float value);

        [DllImport("plugin_service.dll", EntryPoint = "#5", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern bool Read_API_Int16(IntPtr service, UInt16 id, ref Int16 value);

        [DllImport("plugin_service.dll", EntryPoint = "#6", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern bool Read_API_Int32(IntPtr service, UInt16 id, ref Int32 value);

        [DllImport("plugin_service.dll", EntryPoint = "#7", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern bool Read_API_Int64(IntPtr service, UInt16 id, ref Int64 value);

        [DllImport("plugin_service.dll", EntryPoint = "#8", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern bool Read_API_Int8(IntPtr service, UInt16 id, ref byte value);

        [DllImport("plugin_service.dll", EntryPoint = "#9", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern bool Read_API_UInt16(IntPtr service, UInt16 id, ref UInt16 value);

        [DllImport("plugin_service.dll", EntryPoint = "#10", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern bool Read_API_UInt32(IntPtr service, UInt16 id, ref UInt32 value);

        [DllImport("plugin_service.dll", EntryPoint = "#11", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern bool Read_API_UInt64(IntPtr service, UInt16 id, ref UInt64 value);

        [DllImport("plugin_service.dll", EntryPoint = "#12", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        static extern bool Read_API_UInt8(IntPtr service, UInt16 id, ref Byte value);
        #endregion

        /// <summary>
        /// Zero means no native instance: InitServiceInstance sets it, Disconnect clears it, and
        /// SetSlaveID, GetProgramID, Read and Write skip native code while it is zero.
        /// </summary>
        private static IntPtr mAPI_instance = IntPtr.Zero;
        private static byte API_SLAVE_ID = 1;
        /// <summary>
        /// GetProgramID fills this through ref during Connect, and afterwards it is only logged; it
        /// keeps the last value read across reconnects.
        /// </summary>
        private static uint API_PROGRAM_ID = 0;
        /// <summary>
        /// These settings go to Connect_API unchanged on every Connect; as the Connect_API comment
        /// says, they are library IDs.
        /// </summary>
        private static uint API_BAUDRATE = 8;
        private static uint API_PARITY = 1;
        private static uint API_DATABITS = 3;
        private static uint API_STOPBITS = 0;
        private static uint API_FLOWCONTROL = 0;
        private static bool API_LATENCY = true;

        /// <summary>
        /// Initialisize API instance is API instance wasn't initialized.
        /// </summary>
        private static void InitServiceInstance()
        {
            //if easykit protocol api not init
            if (IntPtr.Zero == mAPI_instance)
            {
                // If the native call throws, for example DllNotFoundException when the DLL cannot
                // be loaded, the assignment never happens, mAPI_instance stays zero and the
                // exception is only logged.
                try
                {
                    int errorCode = -1;

                    //Initialise API
                    mAPI_instance = CreateServiceInstance_API();

                    // Read straight after the create call, before any other native call can change
                    // the last error.
                    errorCode = Marshal.GetLastWin32Error();

                    if (errorCode != 0)
                    {
                        LogError (String.Format("Win32 errorcode '{0}' occured, while get easykit service instance", errorCode));
                        // A handle that comes back with a non-zero error is dropped. SetSlaveID
                        // then logs the NULL-instance error, and Connect returns false.
                        mAPI_instance = IntPtr.Zero;
                    }
                }
                catch (Exception e)
                {
                    LogError(e.Message);
                }

                // Logged on every creation attempt with the numeric handle value; success means
                // the handle is non-zero.
                LogAPICommand("modbusService_create", mAPI_instance.ToString(), mAPI_instance != IntPtr.Zero);
            }
        }

        /// <summary>
        /// Set slave id.
        /// </summary>
        /// <returns>True on success, otherwise false.</returns>
        private static bool SetSlaveID()
        {
            bool result = false;

            try
            {
                if (mAPI_instance != IntPtr.Zero)
                {
                    int errorCode = -1;
                    // The bool returned by the native call is not checked; only the last Win32
                    // error decides success.
                    SetSlaveID_API(mAPI_instance, API_SLAVE_ID);
                    errorCode = Marshal.GetLastWin32Error();

                    if (errorCode != 0)
                    {
                        LogError (String.Format("Win32 errorcode '{0}' occured, while set easykit slave id", errorCode));
                    }
                    else
                    {
                        result = true;
                    }
                }
                else
                {
                    LogError("Can not set easykit slave id, cause service instance is NULL");
                }
            }
            catch (Exception e)
            {
                LogError(e.Message);
            }

            // Logged on every call, including when no instance exists, with an empty value field.
            LogAPICommand("modbusService_setSlaveId", "", result);

            return result;
        }

        /// <summary>
        /// Connects device with the given comport.
        /// </summary>
        /// <returns>True if successfull connected, otherwise false.</returns>
        public static bool Connect(string comport)
        {
            // Runs before the try block, so a null comport throws here and is not logged by this
            // method. Example: "COM3:" becomes "COM3".
            comport = RemoveColonFromComportName(comport);
            bool result = false;

            try
            {
                // Creates the native instance only when none exists; a second Connect without
                // Disconnect reuses the current handle.
                InitServiceInstance();

                // Connect_API is called only after the slave id has been set; if SetSlaveID fails,
                // result stays false and no connect is attempted.
                if (SetSlaveID())
                {
                    //connect to device
                    result = Connect_API(mAPI_instance, comport, API_BAUDRATE, API_PARITY, API_DATABITS, API_STOPBITS, API_FLOWCONTROL, API_LATENCY);

                    // result already holds the value Connect_API returned, so the method returns
                    // that value; the error check only decides whether the program id is read.
                    if ((Marshal.GetLastWin32Error() == 0) && result)
                    {
                        result = true;
                        // The return value is ignored: a failed program id read shows up only in
                        // the log, and Connect still reports true.
                        GetProgramID();
                    }
                }
            }
            catch (Exception e)
            {
                LogError(e.Message);
            }

            LogAPICommand("modbusService_connect", "", result);

            return result;
        }

        /// <summary>
        /// The used easykit protocol API does not handle comport string with double colon
        /// and comports begins with 'COM10'. Because of this, the colon must be removed.
        /// </summary>
        /// <param name="comport"></param>
        /// <returns></returns>
        private static string RemoveColonFromComportName(string comport)
        {
            // Only one trailing colon is removed: "COM10:" becomes "COM10", and a name without a
            // colon is returned unchanged.
            if (comport.EndsWith(":"))
            {
                comport = comport.Substring(0, comport.Length - 1);
            }

            return comport;
        }

        /// <summary>
        /// Disconnect device from pc.
        /// </summary>
        /// <returns>True if successfull disconnected, otherwise false.</returns>
        public static bool Disconnect()
        {
            bool result = false;

            try
            {
                // With no instance Disconnect_API is skipped, but the finally block below still
                // runs.
                if (IntPtr.Zero != mAPI_instance)
                {
                    result = Disconnect_API(mAPI_instance);

                    // result already equals the return value of Disconnect_API, so this check
                    // leaves it as it is.
                    if ((Marshal.GetLastWin32Error() == 0) && result)
                    {
                        result = true;
                    }
                }
            }
            catch (Exception e)
            {
                LogError(e.Message);
            }
            finally
            {
                // Runs even when mAPI_instance is zero or Disconnect_API threw, so the destroy
                // call always receives the current field value, IntPtr.Zero included.
                DestroyServiceInstance_API(mAPI_instance);
                // Replaces the disconnect result: the method reports success whenever the destroy
                // call leaves a zero last error, whatever Disconnect_API returned.
                result = Marshal.GetLastWin32Error() == 0;
                // Reset after the destroy call so that the next Connect creates a new instance
                // through InitServiceInstance.
                mAPI_instance = IntPtr.Zero;
            }

            LogAPICommand("modbusService_disconnect", "", result);

            return result;
        }

        /// <summary>
        /// Reads program id from device.
        /// </summary>
        /// <returns>True if successfull connected, otherwise false.</returns>
        private static bool GetProgramID()
        {
            bool result = false;

            try
            {
                if (mAPI_instance != IntPtr.Zero)
                {
                    int errorCode = -1;
                    // The native return value is not checked; success comes from the last Win32
                    // error, and the id is written into the static API_PROGRAM_ID.
                    GetProgramID_API(mAPI_instance, ref API_PROGRAM_ID);
                    errorCode = Marshal.GetLastWin32Error();

                    if (errorCode != 0)
                    {
                        LogError (String.Format("Win32 errorcode '{0}' occured, while get easykit program id. Please ensure connection to the hardware!", errorCode));
                    }
                    else
                    {
                        result = true;
                    }
                }
                else
                {
                    LogError("Can not get easykit program id, cause service instance is NULL");
                }
            }
            catch (Exception e)
            {
                LogError(e.Message);
            }

            // The id is logged even after a failure; in that case it is whatever an earlier read
            // left in the field, 0 at first.
            LogAPICommand("service_getProgramId", API_PROGRAM_ID.ToString(), result);

            return result;
        }

        /// <summary>
        /// Read a parameter.
        /// </summary>
        /// <param name="paramID">Parameter ID</param>
        /// <param name="parameterType">Type of parameter</param>
        /// <param name="value">Output: value of parameter.</param>
        /// <returns>True if read successfull performed, otherwise false.</returns>
        public static bool Read(UInt16 paramID, EasyKitParameterType parameterType, ref string value)
        {
            bool result = false;
            int errorCode = -1;

            try
            {
                // With no instance nothing is read, value keeps what the caller passed in, and the
                // call is logged as failed without any error message.
                if (IntPtr.Zero != mAPI_instance)
                {
                    // Each case reads into a typed local and formats it with ToString, which uses
                    // the current culture. For example, a double of 1.5 becomes "1,5" under a
                    // German culture.
                    switch (parameterType)
                    {
                        case EasyKitParameterType.EasyTypeInt32:
                            // ~0 is -1. value is formatted from the local whether or not the call
                            // succeeds, so if the native side leaves the local untouched the
                            // caller gets "-1".
                            Int32 intValue = ~0;
                            result = Read_API_Int32(mAPI_instance, paramID, ref intValue);
                            value = intValue.ToString();
                            break;
                        case EasyKitParameterType.EasyTypeInt8:
                            byte intValue8 = 0;
                            result = Read_API_Int8(mAPI_instance, paramID, ref intValue8);
                            value = intValue8.ToString();
                            break;
                        case EasyKitParameterType.EasyTypeInt16:
                            Int16 intValue16 = ~0;
                            result = Read_API_Int16(mAPI_instance, paramID, ref intValue16);
                            value = intValue16.ToString();
                            break;
                        case EasyKitParameterType.EasyTypeInt64:
                            Int64 intValue64 = ~0;
                            result = Read_API_Int64(mAPI_instance, paramID, ref intValue64);
                            value = intValue64.ToString();
                            break;
                        case EasyKitParameterType.EasyTypeUInt32:
                            //UInt32 is unsigned long
                            UInt32 uintValue = 0;
                            result = Read_API_UInt32(mAPI_instance, paramID, ref uintValue);
                            value = uintValue.ToString();
                            break;
                        case EasyKitParameterType.EasyTypeUInt8:
                            byte uintValue8 = 0;
                            result = Read_API_UInt8(mAPI_instance, paramID, ref uintValue8);
                            value = uintValue8.ToString();
                            break;
                        case EasyKitParameterType.EasyTypeUInt16:
                            UInt16 uintValue16 = 0;
                            result = Read_API_UInt16(mAPI_instance, paramID, ref uintValue16);
                            value = uintValue16.ToString();
                            break;
                        case EasyKitParameterType.EasyTypeUInt64:
                            UInt64 uintValue64 = 0;
                            result = Read_API_UInt64(mAPI_instance, paramID, ref uintValue64);
                            value = uintValue64.ToString();
                            break;
                        case EasyKitParameterType.EasyTypeBool:
                            bool boolValue = false;
                            result = Read_API_Bool(mAPI_instance, paramID, ref boolValue);
                            // Booleans are exchanged as "1" or "0", the same text Write expects,
                            // where only "1" means true.
                            int intBoolValue = boolValue ? 1 : 0;
                            value = intBoolValue.ToString();
                            break;
                        case EasyKitParameterType.EasyTypeDouble:
                            // ~0 is the int -1, so the double starts as -1.0.
                            Double doubleValue = ~0;
                            result = Read_API_Double(mAPI_instance, paramID, ref doubleValue);
                            value = doubleValue.ToString();
                            break;
                        case EasyKitParameterType.EasyTypeFloat:
                            float floatValue = -1;
                            result = Read_API_Float(mAPI_instance, paramID, ref floatValue);
                            value = floatValue.ToString();
                            break;
                        default:
                            // Thrown inside the try block, so an unsupported type is logged and
                            // the method returns false, with value left as the caller passed it.
                            throw new Exception(String.Format("Can't read value of type '{0}'.", parameterType));
                    }

                    // Checked once, after whichever typed call ran; a non-zero code turns a
                    // successful return into false.
                    errorCode = Marshal.GetLastWin32Error();

                    if (errorCode != 0)
                    {
                        LogError(String.Format("Win32 errorcode '{0}' occured, while read easykit command for parameter '{1}'", errorCode, paramID));
                        result = false;
                    }
                }
            }
            catch (Exception e)
            {
                LogError(e.Message);
            }

            // Every Read is logged, including failures and the no-instance case, with the content
            // of value at that point.
            LogReadValue(paramID, parameterType, value, result);

            return result;
        }

        /// <summary>
        /// Write a parameter.
        /// </summary>
        /// <param name="paramID">Parameter ID</param>
        /// <param name="parameterType">TYpe of parameter</param>
        /// <param name="value">Value of parameter, converted as string.</param>
        /// <returns>True if write successfull performed, otherwise false.</returns>
        public static bool Write(UInt16 paramID, EasyKitParameterType parameterType, string value)
        {
            bool result = false;
            int errorCode = -1;

            try
            {
                // With no instance the write is skipped and logged as failed.
                if (IntPtr.Zero != mAPI_instance)
                {
                    switch (parameterType)
                    {
                        case EasyKitParameterType.EasyTypeInt32:
                            // Parse without a culture uses the current culture. A malformed or
                            // out-of-range string, such as "300" for UInt8, throws before any
                            // native call; the catch below logs it and the method returns false.
                            int intValue = Int32.Parse(value);
                            result = Write_API_Int32(mAPI_instance, paramID, intValue);
                            break;
                        case EasyKitParameterType.EasyTypeInt8:
                            byte byteValue = byte.Parse(value);
                            result = Write_API_Int8(mAPI_instance, paramID, byteValue);
                            break;
                        case EasyKitParameterType.EasyTypeInt16:
                            short shortValue = Int16.Parse(value);
                            result = Write_API_Int16(mAPI_instance, paramID, shortValue);
                            break;
                        case EasyKitParameterType.EasyTypeInt64:
                            long longValue = Int64.Parse(value);
                            result = Write_API_Int64(mAPI_instance, paramID, longValue);
                            break;
                        case EasyKitParameterType.EasyTypeUInt32:
                            //UInt32 is unsigned long
                            uint uintValue = UInt32.Parse(value);
                            result = Write_API_UInt32(mAPI_instance, paramID, uintValue);
                            break;
                        case EasyKitParameterType.EasyTypeUInt8:
                            Byte uintValue8 = Byte.Parse(value);
                            result = Write_API_UInt8(mAPI_instance, paramID, uintValue8);
                            break;
                        case EasyKitParameterType.EasyTypeUInt16:
                            UInt16 uintValue16 = UInt16.Parse(value);
                            result = Write_API_UInt16(mAPI_instance, paramID, uintValue16);
                            break;
                        case EasyKitParameterType.EasyTypeUInt64:
                            UInt64 uintValue64 = UInt64.Parse(value);
                            result = Write_API_UInt64(mAPI_instance, paramID, uintValue64);
                            break;
                        case EasyKitParameterType.EasyTypeBool:
                            // Only the exact string "1" counts as true; "0", "true" or any other
                            // text writes false.
                            bool boolValue = value.Equals("1") ? true : false;
                            result = Write_API_Bool(mAPI_instance, paramID, boolValue);
                            break;
                        case EasyKitParameterType.EasyTypeDouble:
                            double doubleValue = Double.Parse(value);
                            result = Write_API_Double(mAPI_instance, paramID, doubleValue);
                            break;
                        case EasyKitParameterType.EasyTypeFloat:
                            float floatValue = float.Parse(value);
                            result = Write_API_Float(mAPI_instance, paramID, floatValue);
                            break;
                        default:
                            // Caught below like any other exception, so the caller only sees
                            // false.
                            throw new System.ArgumentOutOfRangeException(String.Format("parameterType"));
                    }

                    // Same rule as in Read: a non-zero last error overrides a successful return.
                    errorCode = Marshal.GetLastWin32Error();

                    if (errorCode != 0)
                    {
                        LogError(String.Format("Win32 errorcode '{0}' occured, while write easykit command for parameter '{1}'", errorCode, paramID));
                        result = false;
                    }
                }
            }
            catch (Exception e)
            {
                LogError(e.Message);
            }

            // The value is logged exactly as the caller passed it, so rejected input appears in
            // the log unchanged.
            LogWriteValue(paramID, parameterType, value, result);

            return result;
        }

        /// <summary>
        /// Log write value.
        /// </summary>
        /// <param name="paramId"></param>
        /// <param name="type"></param>
        /// <param name="value"></param>
        /// <param name="result"></param>
        private static void LogWriteValue(UInt16 paramId, EasyKitParameterType type, string value, bool result)
        {
            // Builds names such as "service_writeInt32", using the suffix from GetTypeString.
            LogIOCommand(String.Format("service_write{0}", GetTypeString(type)), paramId, value, result);
        }

        /// <summary>
        /// Log read value.
        /// </summary>
        /// <param name="paramId"></param>
        /// <param name="type"></param>
        /// <param name="value"></param>
        /// <param name="result"></param>
        private static void LogReadValue(UInt16 paramId, EasyKitParameterType type, string value, bool result)
        {
            LogIOCommand(String.Format("service_read{0}", GetTypeString(type)), paramId, value, result);
        }

        /// <summary>
        /// Log read/write command.
        /// </summary>
        /// <param name="commandName"></param>
        /// <param name="paramId"></param>
        /// <param name="value"></param>
        /// <param name="result"></param>
        private static void LogIOCommand(string commandName, UInt16 paramId, string value, bool result)
        {
            // Reads and writes are logged at Info level even when they fail; the error details go
            // through LogError.
            String message = String.Format("[EasyKit Protocol] {0}: {1}, parameter-id: {2}, value: {3}", commandName, GetResultString(result), paramId, value);
            IOLogger.Info(message);
        }

        /// <summary>
        /// Gets A <see cref="string"/> representing of a <see cref="bool"/> value.
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private static string GetResultString(bool result)
        {
            return result ? "succeeded" : "failed";
        }

        /// <summary>
        /// Gets the type string.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private static string GetTypeString(EasyKitParameterType type)
        {
            // Strips the enum prefix: EasyTypeUInt16 becomes "UInt16", so a read is logged as
            // "service_readUInt16".
            return type.ToString().Replace("EasyType", "");
        }

        /// <summary>
        /// Log error.
        /// </summary>
        /// <param name="message"></param>
        private static void LogError(string message)
        {
            // Errors go to the same IOResults logger as the command traces, so both end up in one
            // log.
            IOLogger.Error(message);
        }

        /// <summary>
        /// Created on the first access to IOLogger, not when the type loads.
        /// </summary>
        private static KitLogger mIOLogger = null;
        /// <summary>
        /// Gets instance of IOLogger.
        /// </summary>
        public static KitLogger IOLogger
        {
            // Every logging path reads this property, so the logger exists before the first native
            // call is traced.
            get
            {
                if (mIOLogger == null)
                {
                    mIOLogger = new KitLogger("IOResults");
                }

                return mIOLogger;
            }
        }

        /// <summary>
        /// Log api command.
        /// </summary>
        /// <param name="commandName"></param>
        /// <param name="result"></param>
        /// <param name="succeeded"></param>
        private static void LogAPICommand(string commandName, string result, bool succeeded)
        {
            // Used for the lifecycle calls create, set slave id, connect, disconnect and get
            // program id. The second argument is a value to display; succeeded supplies the
            // outcome text.
            String message = String.Format("[EasyKit Protocol] {0}: {1}, value: {2},  ",
                commandName,
                GetResultString(succeeded),
                result);

            IOLogger.Info(message);
        }
    }
}
