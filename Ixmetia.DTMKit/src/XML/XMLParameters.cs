/*
 * Builds the DTMParameterSchema document for a kernel's device: root attributes from the parameter
 * states, the device type, then a DtmDevice with channel references, bus information and exported
 * variables. The text is assembled in the inherited StringBuilder, which is cleared at the start
 * of each ToXML call.
 */
using System.Text;

using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Engine;

namespace Ixmetia.DTMKit.XML
{
	/// <summary>
	/// Summary description for XMLParameters.
	/// </summary>
	public class XMLParameters: DocumentHandler
	{
		public XMLParameters(Manager manager) : base(manager)
		{
		}

		#region DocumentHandler Members

		protected override string[] Schemas
		{
			get
			{
				return new string[] {"DTMParameterSchema", "FDTDataTypesSchema","FDTApplicationIdSchema"};
			}
		}
		#endregion

		public delegate string OnBuildParameters();
		public string ToXML(Kernel _kernel, Parameters _params)
		{
			DTMDeviceType dev = _kernel.DeviceType;

			// Clears output left by a previous call, since this instance reuses the same builder.
			StringBuilder.Length = 0;

			StringBuilder.Append(
				"<?xml version=\"1.0\" ?>" +
				"<FDT xmlns=\"x-schema:DTMParameterSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\" xmlns:fdtappid=\"x-schema:FDTApplicationIdSchema.xml\"");
			// Appended directly after the namespace declarations and before the closing '>', so
			// Util.ToXML for the states supplies attribute text.
			StringBuilder.Append(Util.ToXML(_params.StorageState));	
			StringBuilder.Append(" " + Util.ToXML(_params.DataSetState) + ">" ); 
			StringBuilder.Append (Util.ToXML(dev));  
			// The tag is taken from _params.BO.Kernel, not from _kernel, and is escaped for the attribute.
			StringBuilder.Append("<DtmDevice fdt:tag=\"" + System.Security.SecurityElement.Escape(_params.BO.Kernel.Tag) + "\">"); 

			// References are written only when at least one channel exists, one per channel by its
			// ChanRef, in collection order.
			if (_kernel.Channels != null && _kernel.Channels.Count > 0)
			{
				StringBuilder.Append("<fdt:ChannelReferences>");
				foreach(Ixmetia.DTMKit.Engine.Channel.Channel channel in _kernel.Channels)
				{
					StringBuilder.Append("<fdt:ChannelReference idref=\"");
					StringBuilder.Append(channel.ChanRef);
					StringBuilder.Append("\"/>");
				}
				StringBuilder.Append("</fdt:ChannelReferences>");
			}

			StringBuilder.Append(BusInformation);

			string str = _params.OnExportedVariables();

			// Exported variables are wrapped only when OnExportedVariables returns non-empty text.
			if (str != null && str != string.Empty)
				StringBuilder.Append("<ExportedVariables>" + str + "</ExportedVariables>");

			StringBuilder.Append("</DtmDevice></FDT>");
			return StringBuilder.ToString();
		}

		/// <summary>
		/// Empty by default; a subclass overrides it to insert bus-specific XML right after the
		/// channel references.
		/// </summary>
		protected virtual string BusInformation
		{
			get
			{
				return "";
			}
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
