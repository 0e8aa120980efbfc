/*
 * Describes a DTM and the device types it supports: version data, language IDs, bus categories
 * with required and provided flags, an icon path and a schema path.
 */
using System;
using Ixmetia.Common.Remoting;

namespace Ixmetia.DTMKit.FDT
{
	[Serializable]
	public class VersionInformation 
	{
		public string	 name		 = "";
		public string	 vendor		 = "";
		public string	 version	 = "";
		public DateTime  Date;
	
		/// <summary>
		/// Date defaults to the local time at construction; Copy overwrites it with the source's
		/// date.
		/// </summary>
		public VersionInformation()
		{
			Date = DateTime.Now;
		}

		public VersionInformation Copy()
		{
			VersionInformation version = new VersionInformation();
			version.Date	= Date;
			version.name	= name;
			version.version	= this.version;			
			version.vendor	= vendor;
			return version;
		}

		/// <summary>
		/// Joins with colons, e.g. vendor "V", name "N" and version "1.2" give "V:N:1.2".
		/// </summary>
		public override string ToString()
		{
			return vendor + ":" + name + ":" + version;
		}
	}

	[Serializable]
	public class DTMDeviceType
	{
		public	int[]				  LanguageIDs;
		public	BusCategory[]		  BusCategories;
		public	VersionInformation	  VersionInformation	= new VersionInformation();
        public  string                DeviceIconPath       = "";
        public  string                Info                 = "";
	}

	[Serializable]
	public class BusCategory
	{
		public System.Guid  guid;
		public string		name = "";
		public bool			required;
		public bool			provided;

		public BusCategory()
		{}

		public BusCategory(System.Guid _guid, bool _required)
		{
			guid      = _guid;
			required  = _required;
			// A required category is not marked provided and vice versa, e.g. required true gives
			// provided false.
			provided  = !required;
			name	  = "";
		}

		public BusCategory(System.Guid _guid, bool _required, string _name)
            : this(_guid, _required)
		{
			name = _name;
		}
	}

    public class DTMInformation 
	{
        public DTMDeviceType[]    DtmDeviceTypes;
		public VersionInformation VersionInformation = new VersionInformation();
		public string             DtmSchemaPath        = string.Empty;
	}
}
