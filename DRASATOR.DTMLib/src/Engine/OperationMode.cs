using System.Runtime.Serialization;

namespace DRASATOR.DTMLib.Engine
{
    /// <summary>
	/// DataContract must have been used to associate the type with a format compatibile with other web developer platforms. (http://msdn.microsoft.com/de-de/library/aa347850.aspx)
	/// </summary>
	[DataContract]
    public enum OperationMode
    {
        /// <summary>
        /// Every member needs EnumMember, or the data contract serializer cannot serialise that
        /// value.
        /// </summary>
        [EnumMember]
        PumpDrive = 0,
        [EnumMember]
        WaterSupply = 1,
        [EnumMember]
        Circulation = 2
        
    }
}
