using System.Xml.Serialization;
using System.Security.Permissions;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.IDTMKitRemote;

namespace DRASATOR.DTMLib.Parameter
{
	/// <summary>
	/// DTMLib-specific implementation of the <see cref="Ixmetia.DTMKit.DeviceDescription.IParameterString">IParameterString  Interface</see>. 
	/// Unlike StringParameters with <see cref="StringParameter.Length"/> of 0 and <see cref="StringParameter.Length"/> greater 
	/// than 0, the new ParameterStrings implement standard-behaviour for both types of ParameterStrings.
	/// </summary>
	/// <remarks>This class is used 
	/// for default implementations that require the <see cref="DRASATORAccessRights"/> to restrict read and write-access to the parameter.
	/// It is meant as the base class for all parameters that may be read or written. 
	/// </remarks>
	public class ParameterString: Ixmetia.DTMKit.DeviceDescription.ParameterString
	{

		#region Public Member Functions

		public ParameterString(Ixmetia.Common.Localization.ILocalizationManager localization) : base(localization)
		{
			// Read and write rights are both the bitwise complement of AccessLevel3, so every
			// level except AccessLevel3 is granted.
			ReadRights = new DRASATORAccessRights(~AccessRights.AccessLevel3);
			WriteRights = new DRASATORAccessRights(~AccessRights.AccessLevel3);
		}
    
		/// <summary>
		/// Same rights as the constructor above; only the fixed length is passed on to the base.
		/// </summary>
		public ParameterString(Ixmetia.Common.Localization.ILocalizationManager localization, int length) : base(localization, length)
		{
			ReadRights = new DRASATORAccessRights(~AccessRights.AccessLevel3);
			WriteRights = new DRASATORAccessRights(~AccessRights.AccessLevel3);
		}

		public ParameterString(Ixmetia.Common.Localization.ILocalizationManager localization, int length, Dependency dependency) : base(localization, length, dependency)
		{
			// With a dependency the rights split: reading excludes AccessLevel1 and writing
			// excludes AccessLevel2, unlike the overloads without one.
			ReadRights = new DRASATORAccessRights( ~AccessRights.AccessLevel1);
			WriteRights = new DRASATORAccessRights(~AccessRights.AccessLevel2);
		}

		#endregion
	}
}
