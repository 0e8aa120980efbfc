using System;
using System.Runtime.Serialization;
using Ixmetia.ProtocolContract;

namespace DRASATOR.DeviceDescription
{
	/// <summary>
	/// A data object of the device description: the value store that menu parameters point to.
	/// </summary>
	[Serializable]
	[DataContract]
	public abstract class DataObjectDescriptorBase
	{
		[DataMember]
		public int InternalId { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public Domain Domain { get; set; }

		[DataMember]
		public bool RebootRequiredAfterChange { get; set; }

		[DataMember]
		public bool Writable { get; set; }
	}

	/// <summary>
	/// A data object with a protocol data type and a default value.
	/// </summary>
	[Serializable]
	[DataContract]
	public abstract class DataObjectDescriptor : DataObjectDescriptorBase
	{
		[DataMember]
		public ParameterDataType DataObjectType { get; set; }

		[DataMember]
		public object DefaultValue { get; set; }

		/// <summary>
		/// Whether the value takes part in upload and download.
		/// </summary>
		public abstract bool IsUpDownloadAllowed { get; }
	}
}
