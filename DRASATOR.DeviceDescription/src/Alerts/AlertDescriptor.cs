/*
 * Pairs an alert's data-object descriptor with its Label and an error code string. No constructor
 * sets any of the three.
 */
using System;
using System.Runtime.Serialization;
using Ixmetia.Common.Localization;

namespace DRASATOR.DeviceDescription.Alerts
{
	[Serializable]
	[DataContract]
	public class AlertDescriptor
	{
		[DataMember]
		public AlertDataObjectDescriptor DataObject { get; set; }

		[DataMember]
		public Label Label { get; set; }

        [DataMember]
		public string ErrorCode { get; set; }
	}
}
