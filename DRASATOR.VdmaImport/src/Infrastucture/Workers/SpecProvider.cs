/*
 * Loads spec entries from an XML file embedded in this assembly's resources, using the injected
 * deserializer.
 */
using System.Collections.Generic;
using System.Reflection;
using DRASATOR.VdmaImport.Infrastucture.Entries;

namespace DRASATOR.VdmaImport.Infrastucture.Workers
{
	public class SpecProvider
	{
		private readonly ISerializationHelper mSerializationHelper;

		public SpecProvider(ISerializationHelper serializationHelper)
		{
			mSerializationHelper = serializationHelper;
		}

		public IEnumerable<SpecEntry> GetSpecItems(string specXmlFileResourceName)
		{
			SerializedSpec serializedSpec;
			// An unknown resource name yields a null stream, which is still handed to the helper.
			// The stream is disposed once deserialized.
			using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(specXmlFileResourceName))
			{
				serializedSpec = mSerializationHelper.GetDeSerializedSpec(stream);
			}

			return serializedSpec?.SpecEntries;
		}
	}
}
