/*
 * Serializes a DTMDeviceType into a DTMInitSchema document: version information, supported
 * language ids and bus category GUIDs inside fdt:DtmDeviceType. The XML property rebuilds the text
 * from the current DevType on every read, so a device type assigned through the setter appears in
 * the next read.
 */
using System;
using Ixmetia.DTMKit.FDT;
using System.Windows.Forms;

namespace Ixmetia.DTMKit.XML
{
	/// <summary>
	/// Summary description for XMLDTMInitSchema.
	/// </summary>
	public class XMLDTMInitSchema : DocumentHandler
	{
		private DTMDeviceType mDevType;

		public XMLDTMInitSchema(Manager manager, DTMDeviceType devtype) : base (manager)
		{
			this.mDevType = devtype;
		}

		public DTMDeviceType DevType 
		{
			get 
			{
				return mDevType;
			}
			set
			{
				mDevType = value;
			}
		}

		private string ToXML() 
		{			
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			sb.Append("<?xml version=\"1.0\"?>");
			
			sb.Append("<FDT xmlns=\"x-schema:DTMInitSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\" xmlns:dtminfo=\"xschema:DTMInformationSchema.xml\">");
			
			// Begin of FDT
			sb.Append("<fdt:DtmDeviceType>");
			// Version information
			sb.Append("<fdt:VersionInformation ");
			sb.Append("name=\"");
			// Name, vendor, version and date go through Util.AddString rather than plain Append,
			// unlike the numeric language ids and GUIDs below.
			Util.AddString(sb, mDevType.VersionInformation.name);
			sb.Append("\" vendor=\"");
			Util.AddString(sb, mDevType.VersionInformation.vendor);
			sb.Append("\" version=\"");
			Util.AddString(sb, mDevType.VersionInformation.version);
			sb.Append("\" date=\"");
			// The date is written as a four-digit year, two-digit month and two-digit day joined
			// by hyphens.
			Util.AddString(sb, mDevType.VersionInformation.Date.ToString("yyyy-MM-dd"));
			sb.Append("\" />");
			// Supported languages
			sb.Append("<fdt:SupportedLanguages>");
			// An empty list still produces an empty fdt:SupportedLanguages element; the same holds
			// for BusCategories below.
			foreach(int languageid in mDevType.LanguageIDs) 
			{
				sb.Append("<fdt:LanguageId languageId=\"" + languageid.ToString() + "\"/>");
			}
			sb.Append("</fdt:SupportedLanguages>");
			// Bus categories
			sb.Append("<fdt:BusCategories>");
			foreach(BusCategory category in mDevType.BusCategories) 
			{
				sb.Append("<fdt:BusCategory busCategory=\"" + category.guid.ToString() + "\"/>");
			}
			sb.Append("</fdt:BusCategories>");
			// End of FDT
			sb.Append("</fdt:DtmDeviceType>");
			sb.Append("</FDT>");
			return sb.ToString();
		}

		public override string XML
		{
			get
			{
				return this.ToXML();
			}
		}

		#region DocumentHandler Members

		/// <summary>
		/// Names of the schemas this document uses, handed to the DocumentHandler base.
		/// </summary>
		protected override string[] Schemas
		{
			get
			{
				return new string[] {"DTMInitSchema", "DTMInformationSchema", "FDTDataTypesSchema"};
			}
		}
		#endregion
	}
}
