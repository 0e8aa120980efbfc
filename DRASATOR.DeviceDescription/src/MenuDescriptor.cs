using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using DRASATOR.DeviceDescription.Dependency;
using Ixmetia.Common.Localization;
using Ixmetia.IDTMKitRemote;

namespace DRASATOR.DeviceDescription
{
	/// <summary>
	/// A node of the menu tree. ReadLevel and WriteLevel are the effective levels, already combined
	/// with the parent's.
	/// </summary>
	[Serializable]
	[DataContract]
	public abstract class MenuDescriptor
	{
		[DataMember]
		public string Id { get; set; }

		[DataMember]
		public int InternalId { get; set; }

		[DataMember]
		public string MenuNumber { get; set; }

		[DataMember]
		public Label Label { get; set; }

		[DataMember]
		public AccessRights ReadLevel { get; set; }

		[DataMember]
		public AccessRights WriteLevel { get; set; }

		[DataMember]
		public DependenciesDescriptor ReadDependenciesDescriptor { get; set; }
	}

	/// <summary>
	/// A menu node that shows and edits a data object.
	/// </summary>
	[Serializable]
	[DataContract]
	public abstract class ParameterDescriptor : MenuDescriptor
	{
		[DataMember]
		public DataObjectDescriptor DataObject { get; set; }

		[DataMember]
		public DependenciesDescriptor WriteDependenciesDescriptor { get; set; }

		[DataMember]
		public bool ReloadAfterChange { get; set; }

		[DataMember]
		public bool ResetAfterChange { get; set; }

		/// <summary>
		/// True for the in and out parameters of a function stage.
		/// </summary>
		[DataMember]
		public bool IsFunctionParameter { get; set; }
	}

	[Serializable]
	[DataContract]
	public class MenuGroupDescriptor : MenuDescriptor
	{
		[DataMember]
		public List<MenuDescriptor> Items { get; private set; } = new List<MenuDescriptor>();
	}

	[Serializable]
	[DataContract]
	public class ViewNodeDescriptor : MenuDescriptor, ILinkedDTMFunction
	{
		[DataMember]
		public string LinkedDTMFunction { get; set; }

		[DataMember]
		public ViewType ViewType { get; set; }
	}
}
