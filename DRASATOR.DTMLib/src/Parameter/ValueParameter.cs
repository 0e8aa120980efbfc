using System.Xml.Serialization;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.IDTMKitRemote;

namespace DRASATOR.DTMLib.Parameter
{
	/// <summary>
	/// DTMLib-specific implementation of the <see cref="Ixmetia.DTMKit.DeviceDescription.IParameterNumber">IParameterNumber Interface</see>. 
	/// Provides basic functionality like name, information, address and access rights, dimension and userUnitDependant Flag.
	/// </summary>
	/// <remarks>This class is used 
	/// as base class for all DTPParameter and DDortParameter that may be read or written. 
	/// The type of the parameter are defined by the derived classes and the assignment to the used ProtocolHandler (DTP 180 or DDort) may also be determined by the derived class.
	/// </remarks>
	public abstract class ValueParameter : ParameterNumber
	{
		#region Public Member Functions

		public ValueParameter(ILocalizationManager localization) : base(localization)
        {
            // Without a dependency, read and write rights are the complement of AccessLevel3, as
            // in ParameterString.
            this.ReadRights = new DRASATORAccessRights(~AccessRights.AccessLevel3);
            this.WriteRights = new DRASATORAccessRights(~AccessRights.AccessLevel3);
        }

		public ValueParameter(ILocalizationManager localization, Dependency dependency) : base(localization, dependency)
		{
			// With a dependency, reading excludes AccessLevel1 and writing excludes AccessLevel2,
			// matching the dependency overload of ParameterString.
			this.ReadRights = new DRASATORAccessRights(~AccessRights.AccessLevel1);
			this.WriteRights = new DRASATORAccessRights(~AccessRights.AccessLevel2);
		}

		#endregion
	}
}
