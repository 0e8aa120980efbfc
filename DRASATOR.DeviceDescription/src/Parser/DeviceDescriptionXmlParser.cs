/*
 * Reads a device description XML from a file or a string through a TextReader. It hands that
 * reader, the kernel and the logging to an XmlDeviceDescriptionToDescriptorConverter, then copies
 * the converter's data objects, root menus, online actions and alerts into a new DeviceDescriptor.
 */
using System.IO;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.DeviceDescription.Parser
{
	/// <summary>
	/// Reads a DDF2 device description and converts it to a <see cref="DeviceDescriptor"/>.
	/// </summary>
	public class DeviceDescriptionXmlParser : IDeviceDescriptionXmlParser
	{
		private readonly IKernel mKernel;
		private readonly ILogging mLogging;

		public DeviceDescriptionXmlParser(IKernel kernel, ILogging logging)
		{
			mKernel = kernel;
			mLogging = logging;
		}

		public DeviceDescriptor LoadDeviceDescriptionFromXmlFile(string filePath)
		{
			using (var reader = new StreamReader(filePath))
			{
				return Load(reader);
			}
		}

		public DeviceDescriptor LoadDeviceDescriptionFromXmlString(string xmlString)
		{
			using (var reader = new StringReader(xmlString))
			{
				return Load(reader);
			}
		}

		private DeviceDescriptor Load(TextReader reader)
		{
			var converter = new XmlDeviceDescriptionToDescriptorConverter(mKernel, reader, mLogging);
			// The object initializer reads all four converter properties before Load returns, so
			// they are read while the caller's using block still keeps the reader open.
			return new DeviceDescriptor
			{
				DataObjects = converter.DataObjectDescriptors,
				RootMenus = converter.RootMenuDescriptors,
				OnlineActions = converter.OnlineActionDescriptors,
				Alerts = converter.AlertDescriptors
			};
		}
	}
}
