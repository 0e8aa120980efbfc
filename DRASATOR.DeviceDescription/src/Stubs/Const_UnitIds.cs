using System.CodeDom.Compiler;

namespace DRASATOR.DeviceDescription.Stubs
{
    /// <summary>
    /// Static definitions of unit ids. (Manual written)
    /// </summary>
    [GeneratedCode("Manual code writing for TEST purpose only", "0.0")]
    public static class Const_UnitIds
    {
        /// <summary>
        /// Unit id for 'KPA'.
        /// </summary>
        public const string ID_KPA = "1";

        /// <summary>
        /// Unit id for 'Int_Default'.
        /// </summary>
        public const string ID_INT_DEFAULT = "1";

        /// <summary>
        /// Unit id for 'Dec_Default'.
        /// </summary>
        public const string ID_DEC_DEFAULT = "1";

        /// <summary>
        /// Unit id for 'ID_BAR'.
        /// </summary>
        public const string ID_BAR = "2";

        /// <summary>
        /// Unit id for 'ID_FEET'.
        /// </summary>
        public const string ID_FEET = "3";
    }
}
