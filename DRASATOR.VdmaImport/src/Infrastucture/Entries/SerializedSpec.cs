/*
 * Root of the deserialized spec XML; each list item becomes one SpecEntry.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DRASATOR.VdmaImport.Infrastucture.Entries
{
	public class SerializedSpec
	{
		[XmlArrayItem(Type = typeof(SpecEntry))]
		public List<SpecEntry> SpecEntries { get; set; }
	}
}
