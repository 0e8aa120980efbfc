/*
 * Represents FDT access rights as a user level plus OEM-service and administrator flags, and
 * compares, copies and maps them to the remote access-rights enumeration; UserInformation bundles
 * such rights with user, project and session text.
 */
using System;
using Ixmetia.Common.Remoting;
using Ixmetia.DTMKit.DeviceDescription;

namespace Ixmetia.DTMKit.FDT
{
	[System.Runtime.Serialization.DataContractAttribute]
	public class AccessRights : RemotingObject, IAccessRights
	{
		[System.Runtime.Serialization.DataMemberAttribute]
		public UserLevel UserLevel;
		[System.Runtime.Serialization.DataMemberAttribute]
		public bool OEMService;
		[System.Runtime.Serialization.DataMemberAttribute]
		public bool Administrator;

		public AccessRights()
		{
			UserLevel       = UserLevel.Observer;
			OEMService      = false;
			Administrator	= false;
		}

    public bool Check(AccessRights _other)   // _other greather or equal
	{
		return _Check(_other);
	}

	/// <summary>
	/// Returns true only when _other reaches at least this user level and holds every flag set
	/// here; e.g. if this requires administrator and _other lacks it, the result is false.
	/// UserLevel is compared by enum value, so the enum's numbering sets the order.
	/// </summary>
	private bool _Check(AccessRights _other)   // _other greather or equal
	{

		if (_other.UserLevel < UserLevel)
			return false;

			if (OEMService  && !_other.OEMService) 
				return false;

			if ( Administrator && !_other.Administrator )  
				return false;  

			return true;
		}

	bool IAccessRights.Check(IAccessRights rights)  // _other greather or equal
	{
		// Any other IAccessRights implementation, and null, fails this test and throws.
		if( !(rights is AccessRights) )
			throw new System.ArgumentException("The specified rights are no fdt rights.");

		return _Check((AccessRights) rights);
	}

	IAccessRights IAccessRights.Copy()
	{
		return Copy();
	}

    /// <summary>
    /// Returns this same instance, not a copy, so changes to the result change this object.
    /// </summary>
    public AccessRights ToFdtRights()
    {
      return this;
    }


    public void FromFdtRights( AccessRights fdtRights  )
    {
        UserLevel  = fdtRights.UserLevel;
        Administrator = fdtRights.Administrator;
        OEMService    = fdtRights.OEMService;
    }

	public Ixmetia.IDTMKitRemote.AccessRights GetAccessLevel()
	{
		Ixmetia.IDTMKitRemote.AccessRights fdtLevel = Ixmetia.IDTMKitRemote.AccessRights.Read;

		// Administrator plus OEM gives the administrator role, administrator alone the OEM role,
		// and no flags at Observer level gives Anonymous; every other mix, including OEM service
		// without administrator, stays Read.
		if (Administrator && OEMService)
			fdtLevel = Ixmetia.IDTMKitRemote.AccessRights.ReadWriteOemAdministratorRole;
		else
			if (Administrator)
				fdtLevel = Ixmetia.IDTMKitRemote.AccessRights.ReadWriteOemRole;
			else
				if (!Administrator && !OEMService && UserLevel == UserLevel.Observer )
					fdtLevel = Ixmetia.IDTMKitRemote.AccessRights.Anonymous;


		return fdtLevel;
	}

	public AccessRights Copy()
	{
		AccessRights fdtRights = new AccessRights();
		fdtRights.Administrator = Administrator;
		fdtRights.OEMService    = OEMService;
		fdtRights.UserLevel     = UserLevel;
		return fdtRights;
	}
}

	public class UserInformation : RemotingObject
	{
		public string               UserName = "";
		public IAccessRights        Rights;
		public string               ProjectName = "";
		public string               SessionDesciption = "";

		public UserInformation(IAccessRights accessRights)
		{
			Rights = accessRights;
		}
	}
}
