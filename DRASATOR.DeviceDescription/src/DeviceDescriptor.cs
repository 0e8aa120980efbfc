using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using DRASATOR.DeviceDescription.Alerts;
using DRASATOR.DeviceDescription.Dependency;
using DRASATOR.DeviceDescription.ParameterDescriptors;

namespace DRASATOR.DeviceDescription
{
	/// <summary>
	/// A loaded device description: data objects by internal id, the menu tree, alerts and the
	/// functions run automatically.
	/// </summary>
	[Serializable]
	[DataContract]
	public class DeviceDescriptor
	{
		[DataMember]
		public Dictionary<int, DataObjectDescriptor> DataObjects { get; set; }

		[DataMember]
		public List<MenuGroupDescriptor> RootMenus { get; set; }

		[DataMember]
		public List<OnlineActionDescriptor> OnlineActions { get; set; }

		[DataMember]
		public List<AlertDescriptor> Alerts { get; set; }
	}

	/// <summary>
	/// A function that is executed on a trigger when its dependencies are met.
	/// </summary>
	[Serializable]
	[DataContract]
	public class OnlineActionDescriptor
	{
		[DataMember]
		public OnlineActionTrigger ActionTrigger { get; set; }

		[DataMember]
		public DependenciesDescriptor ExecutionDependenciesDescriptor { get; set; }

		[DataMember]
		public FunctionParameterDescriptor FunctionParameterDescriptor { get; set; }
	}
}
