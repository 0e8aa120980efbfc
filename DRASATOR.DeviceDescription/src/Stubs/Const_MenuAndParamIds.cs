using System.CodeDom.Compiler;

namespace DRASATOR.DeviceDescription.Stubs
{
    /// <summary>
    /// Static definitions of menu and parameter ids. (Manual written)
    /// </summary>
    [GeneratedCode("Manual code writing for TEST purpose only", "0.0")]
    public static class Const_MenuAndParamIds
    {
        /// <summary>
        /// Menu 'Menu1'.
        /// </summary>
        public const string ID_Menu_1 = "1";
        
        /// <summary>
        /// Menu 'Menu2'.
        /// </summary>
        public const string ID_Menu_1_1 = "1-1";

        /// <summary>
        /// Parameter 'Parameter1'.
        /// </summary>
        public const string ID_Param_1_1_0 = "1-1-0";

        /// <summary>
        /// Parameter 'Parameter2'.
        /// </summary>
        public const string ID_Param_1_1_1 = "1-1-1";

        /// <summary>
        /// Parameter 'Parameter3'.
        /// </summary>
        public const string ID_Param_1_1_2 = "1-1-2";

        /// <summary>
        /// Menu 'Menu3'.
        /// </summary>
        public const string ID_Menu_1_1_3 = "1-1-3";

        /// <summary>
        /// Parameter 'Parameter4'.
        /// </summary>
        public const string ID_Param_1_1_4 = "1-1-4";
        
        /// <summary>
        /// Parameter 'Parameter5'
        /// </summary>
        public const string ID_Param_1_1_5 = "1-1-5";
        
        /// <summary>
        /// Parameter 'MaxEnumWrapper'.
        /// </summary>
        public const string ID_Param_1_1_47 = "1-1-47";
        
        /// <summary>
        /// Parameter 'Parameter5'.
        /// </summary>
        public const string ID_Param_1_1_48 = "1-1-48";

        /// <summary>
        /// Parameter 'Parameter6'.
        /// </summary>
        public const string ID_Param_1_1_3_1 = "1-1-3-1";
        
        /// <summary>
        /// Parameter 'Parameter7'.
        /// </summary>
        public const string ID_Param_1_1_3_2 = "1-1-3-2";

        /// <summary>
        /// Menu group 'Device information'.
        /// </summary>
        public const string ID_Menu_2 = "2";

        /// <summary>
        /// Menu 'Device functions'.
        /// </summary>
        public const string ID_Menu_2_2 = "2-2";
    }
}
