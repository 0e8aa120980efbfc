/*
 * One spec row: a parameter id, the VDMA numbers its formula reads, and optional formula, format
 * and unit data.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DRASATOR.VdmaImport.Infrastucture.Entries
{
	public class SpecEntry
	{
		public SpecEntry(string parameterId, List<int?> vdmaParameters)
		{
			ParameterId = parameterId;
			VdmaParameters = vdmaParameters ?? new List<int?>();
		}

		/// <summary>
		/// XmlSerializer needs this parameterless constructor. Both constructors keep
		/// VdmaParameters non-null, so callers can use Contains without a null check.
		/// </summary>
		public SpecEntry()
		{
			VdmaParameters = new List<int?>();
		}

		public string ParameterId { get; set; }

		[XmlArrayItem(ElementName = "VdmaNumber")]
		public List<int?> VdmaParameters { get; set; }
		public string FormulaInstanceName { get; set; }
		public int? DecimalValueFormat { get; set; }
		public string ParameterUnitId { get; set; }
	}
}
