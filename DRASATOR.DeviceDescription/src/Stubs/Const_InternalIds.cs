using System.CodeDom.Compiler;

namespace DRASATOR.DeviceDescription.Stubs
{
    /// <summary>
    /// Static definitions of internal data object ids. (Manual written)
    /// </summary>
    [GeneratedCode("Manual code writing for TEST purpose only", "0.0")]
    public static class Const_InternalIds
    {
        /// <summary>
        /// Internal data object 'SystemPressure'.
        /// </summary>
        public const int ID_FloatParam_SystemPressure = 4096;
        
        /// <summary>
        /// Internal data object 'SharedDO'.
        /// </summary>
        public const int ID_FloatParam_Shared_Ref = 4098;
        
        /// <summary>
        /// Internal data object 'UnitEnum'.
        /// </summary>
        public const int ID_EnumParam_Pressure_Unit = 4100;
        
        /// <summary>
        /// Internal data object 'Alarmstate'.
        /// </summary>
        public const int ID_EnumParam_Alarm_State = 4106;
        
        /// <summary>
        /// Internal data object 'MinRef'.
        /// </summary>
        public const int ID_FloatParam_Min_Ref = 4102;
        
        /// <summary>
        /// Internal data object 'MaxRef'.
        /// </summary>
        public const int ID_FloatParam_Max_Ref = 4104;
        
        /// <summary>
        /// Internal data object 'ProductName'.
        /// </summary>
        public const int ID_StringParam_PD_Name = 6000;
        
        /// <summary>
        /// Internal data object 'AlertBitMask1'.
        /// </summary>
        public const int ID_UInt32Param_AlertBitMask1 = 10;
        
        /// <summary>
        /// Internal data object 'AlertBitMask2'.
        /// </summary>
        public const int ID_UInt32Param_AlertBitMask2 = 11;

        /// <summary>
        /// Internal data object 'NominalMotorPower'.
        /// </summary>
        public const int ID_FloatParam_NominalMotorPower = 256;

        /// <summary>
        /// Internal data object 'NominalMotorVoltage'.
        /// </summary>
        public const int ID_FloatParam_NominalMotorVoltage = 257;
        
        /// <summary>
        /// Internal data object 'PumpMode'.
        /// </summary>
        public const int ID_EnumParam_PumpMode = 254;

        /// <summary>
        /// Internal data object 'PumpState'.
        /// </summary>
        public const int ID_EnumParam_PumpState = 255;
    }
}
