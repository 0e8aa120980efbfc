/*
 * Deserializes the spec XML from a readable stream into SerializedSpec. A null stream throws
 * SerializationException instead of reaching the serializer.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using DRASATOR.VdmaImport.Infrastucture.Entries;
using DRASATOR.VdmaImport.Resources;

namespace DRASATOR.VdmaImport.Infrastucture.Workers
{
	public class SerializationHelper : ISerializationHelper
	{
		public SerializedSpec GetDeSerializedSpec(Stream writer)
		{
			var serializer = new XmlSerializer(typeof(SerializedSpec));
			if (writer != null)
			{
				return serializer.Deserialize(writer) as SerializedSpec;
			}

			throw new SerializationException(Resource.Error_SpecXmlNotFound);
		}
	}
}
