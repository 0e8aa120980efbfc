/*
 * Serializes a DTMInformation into the DtmInfo document, declaring FDT version 1.2, followed by
 * optional schema paths per bus category and one entry per device type.
 */
using System;

using Ixmetia.DTMKit.FDT;

namespace Ixmetia.DTMKit.XML
{
	/// <summary>
	/// Summary description for XMLInformation.
	/// </summary>
	public class XMLInformation : DocumentHandler
	{
		public XMLInformation(Manager manager) : base (manager) 
		{
		}
		#region DocumentHandler Members

		protected override string[] Schemas
		{
			get
			{
				return new string[] { "DTMinformationSchema", "FDTDataTypesSchema", "FDTApplicationIdSchema"};
			}
		}
		#endregion
		public string ToXML(DTMInformation _info)
		{
			string ret = "<?xml version=\"1.0\" ?>" +
				"<FDT xmlns=\"x-schema:DTMInformationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\" xmlns:fdtappid=\"x-schema:FDTApplicationIdSchema.xml\">"+
				"<DtmInfo>" + 
				"<FDTVersion major=\"1\" minor=\"2\"/>" +
				Util.ToXML(_info.VersionInformation);

			// A null DtmSchemaPath also compares unequal to String.Empty, so only an empty path
			// skips the DtmSchemaPaths block.
			if (String.Compare(String.Empty, _info.DtmSchemaPath) != 0) 
			{
				ret += "<DtmSchemaPaths>";
				// deviceSpecific
				if(_info.DtmDeviceTypes != null) 
				{
					for (int count = 0; count < _info.DtmDeviceTypes.Length; count++) 
					{
						// Schema paths are emitted for each device type's bus categories in array
						// order, all sharing the single DtmSchemaPath.
						ret +=Util.ToXML(_info.DtmDeviceTypes[count].BusCategories, _info.DtmSchemaPath);
					}
				}
				ret += "</DtmSchemaPaths>";
			}
			
			ret += "<DtmDeviceTypes>";
			// A null DtmDeviceTypes array yields an empty DtmDeviceTypes element rather than an
			// error.
			if(_info.DtmDeviceTypes != null) 
			{
				for (int count = 0; count < _info.DtmDeviceTypes.Length; count++) 
				{
					ret += Util.ToXML(_info.DtmDeviceTypes[count]);
				}
			}		
			ret += "</DtmDeviceTypes>";
			ret += "</DtmInfo></FDT>";
			return ret;
		}

		public override string XML
		{
			get
			{
				return "";
			}
		}
	}
}
