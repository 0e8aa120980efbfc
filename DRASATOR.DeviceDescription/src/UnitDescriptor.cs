using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using DRASATOR.DeviceDescription.DataObjectDescriptors;
using Ixmetia.Common.Localization;

namespace DRASATOR.DeviceDescription
{
	/// <summary>
	/// A unit of a dimension: value in this unit = value * Factor + Offset.
	/// </summary>
	[Serializable]
	[DataContract]
	public class UnitDescriptor
	{
		[DataMember]
		public string Id { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public Label Label { get; set; }

		[DataMember]
		public float Factor { get; set; }

		[DataMember]
		public float Offset { get; set; }

		[DataMember]
		public int Decimals { get; set; }

		/// <summary>
		/// Id of the item of the unit selection enumeration that selects this unit.
		/// </summary>
		[DataMember]
		public string OrdinalItemRef { get; set; }
	}

	[Serializable]
	[DataContract]
	public class DimensionDescriptor
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public List<UnitDescriptor> Units { get; private set; } = new List<UnitDescriptor>();

		/// <summary>
		/// The enum data object whose value selects the active unit; null when the unit is fixed.
		/// </summary>
		[DataMember]
		public EnumDataObjectDescriptor UnitDataObject { get; set; }
	}

	[Serializable]
	[DataContract]
	public class EnumerationDescriptor
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public List<EnumerationItemDescriptor> Items { get; private set; } = new List<EnumerationItemDescriptor>();
	}

	[Serializable]
	[DataContract]
	public class EnumerationItemDescriptor
	{
		[DataMember]
		public string ItemId { get; set; }

		[DataMember]
		public int Ordinal { get; set; }
	}
}
