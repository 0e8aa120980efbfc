/*
 * Exposes the device's parameters, functions, menus, alert texts and printable documentation to
 * remote callers by wrapping descriptors from the parameter manager in RemoteParameter,
 * RemoteFunction and RemoteParameterMenu objects that are created anew on each request. Lookups
 * search the parameter manager's descriptor collections by Id or by the data object's InternalId,
 * skip info-node parameter descriptors, and throw ArgumentException when nothing matches.
 * Overloads without a device index build wrappers for device index 0. Only
 * GetFunction(deviceIndex, internalId) and GetParameter(deviceIndex, id) first check that a device
 * instance with that address exists. Print requests go straight to the documentation object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.BusinessModel.Parameter.Logic;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.DataObjectDescriptors;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using DRASATOR.DTMLib.Parameter;
using Ixmetia.Common.Remoting;
using Ixmetia.DTMKit.Engine;
using Ixmetia.IDTMKitRemote;
using Ixmetia.IDTMKitRemote.FactoryManager;
using Ixmetia.IDTMKitRemote.Kernel;
using IOnlineManager = DRASATOR.BusinessModel.IOnlineManager;

namespace DRASATOR.DTMLib.Remoting
{
	/// <summary>
	/// Implements IParameters through IParameters8 at once, so a caller holding any of those
	/// interfaces reaches the same instance; RemoteParameterMenu receives it as IParameters6.
	/// </summary>
	public class RemoteParameterManager : RemotingObject, IParameters8, IParameters7, IParameters6, IParameters5, IParameters4, IParameters3, IParameters2, IParameters
	{
		/// <summary>
		/// Source of the descriptors, device instances, data objects and alerts that the lookups
		/// below search.
		/// </summary>
		private readonly IParameterManager mParameterManager;
		private readonly IKernel mKernel;
		private readonly IOnlineManager mOnlineManager;
		private readonly IParameterLogicFactory mParameterLogicFactory;
		private readonly IDocumentation mDocumentation;

		/// <summary>
		/// Rejects null for each collaborator, so every wrapper created later receives a non-null
		/// dependency.
		/// </summary>
		public RemoteParameterManager(IKernel kernel, IOnlineManager onlineManager, IParameterManager parameterManager, IParameterLogicFactory parameterLogicFactory, IDocumentation documentation)
		{
			if (kernel == null)
			{
				throw new ArgumentNullException("kernel");
			}
			if (onlineManager == null)
			{
				throw new ArgumentNullException("onlineManager");
			}
			if (parameterManager == null)
			{
				throw new ArgumentNullException("parameterManager");
			}
			if (parameterLogicFactory == null)
			{
				throw new ArgumentNullException("parameterLogicFactory");
			}
			if (documentation == null)
			{
				throw new ArgumentNullException("documentation");
			}
			mKernel = kernel;
			mOnlineManager = onlineManager;
			mParameterManager = parameterManager;
			mParameterLogicFactory = parameterLogicFactory;
			mDocumentation = documentation;
		}

		/// <summary>
		/// Returns the InternalIds of the up/downloadable parameters on device index 0 whose
		/// default display value at index 0 differs from the project value, in the order
		/// ParameterManager yields them; when nothing differs, the array is empty.
		/// </summary>
		public int[] CompareProjectValuesToDefault(int defaultSetIndex)
		{
			return (from remoteParameter in CreateUpDownloadableRemoteParameters()
				where remoteParameter.GetDefaultDisplayValue(0) != remoteParameter.ProjectValue
				select remoteParameter.InternalId).ToArray();
		}

		/// <summary>
		/// The device index is checked before the search, so an unknown device throws even when the
		/// InternalId exists; the first function descriptor whose data object matches wins.
		/// </summary>
		public Ixmetia.IDTMKitRemote.Kernel.IFunction GetFunction(int deviceIndex, int internalId)
		{
			ThrowArgumentExceptionIfDeviceIndexDoesNotExist(deviceIndex);
			FunctionParameterDescriptor functionParameterDescriptor = mParameterManager.FunctionParameterObjects.FirstOrDefault((FunctionParameterDescriptor x) => x.DataObject.InternalId == internalId);
			if (functionParameterDescriptor == null)
			{
				throw new ArgumentException($"Unable to find a 'FunctionParameterDescriptor' whose 'DataObject' has the 'InternalId' '{internalId}'.");
			}
			return CreateRemoteFunction(functionParameterDescriptor, deviceIndex);
		}

		/// <summary>
		/// Builds the function for device index 0, the default of CreateRemoteFunction;
		/// GetFunctionParameterDescriptor throws ArgumentException when no function descriptor
		/// matches.
		/// </summary>
		public Ixmetia.IDTMKitRemote.Kernel.IFunction GetFunction(int internalId)
		{
			return CreateRemoteFunction(GetFunctionParameterDescriptor(internalId));
		}

		public Ixmetia.IDTMKitRemote.Kernel.IParameter GetParameter(string id)
		{
			return CreateRemoteParameterById(id);
		}

		public Ixmetia.IDTMKitRemote.Kernel.IParameter GetParameter(int deviceIndex, string id)
		{
			ThrowArgumentExceptionIfDeviceIndexDoesNotExist(deviceIndex);
			return CreateRemoteParameterById(id, deviceIndex);
		}

		/// <summary>
		/// Unlike the string-Id overload, this one builds the wrapper without checking deviceIndex
		/// against the device instances.
		/// </summary>
		public Ixmetia.IDTMKitRemote.Kernel.IParameter GetParameter(int deviceIndex, int internalId)
		{
			return CreateRemoteParameterByInternalId(internalId, deviceIndex);
		}

		public Ixmetia.IDTMKitRemote.Kernel.IParameter GetParameter(int internalId)
		{
			return CreateRemoteParameterByInternalId(internalId);
		}

		/// <summary>
		/// Cast converts the lazily built RemoteParameter sequence to the interface type, and
		/// ToArray then creates one wrapper per non-info descriptor, all for device index 0.
		/// </summary>
		public Ixmetia.IDTMKitRemote.Kernel.IParameter[] GetParameters()
		{
			return CreateAllRemoteParameters().Cast<Ixmetia.IDTMKitRemote.Kernel.IParameter>().ToArray();
		}

		/// <summary>
		/// Passes this manager into each menu, so the menu's Parameters property resolves its
		/// entries through GetParameter(deviceIndex, id), including that overload's device-index
		/// check.
		/// </summary>
		public List<IParameterMenu> GetRootMenus(int deviceIndex)
		{
			List<IParameterMenu> list = new List<IParameterMenu>();
			foreach (MenuGroupDescriptor rootMenu in mParameterManager.DeviceDescription.RootMenus)
			{
				list.Add(new RemoteParameterMenu(deviceIndex, this, rootMenu));
			}
			return list;
		}

		/// <summary>
		/// The int id is cast to uint before the alert lookup, so a negative id such as -1 becomes
		/// 4294967295. The method returns null instead of throwing when the alert, its label or its
		/// text is missing.
		/// </summary>
		public string GetFailureText(int failureId)
		{
			DRASATOR.DeviceDescription.Alerts.AlertDescriptor alert = mParameterManager.GetAlert((uint)failureId);
			if (alert != null && alert.Label != null && alert.Label.Text != null)
			{
				return alert.Label.Text.Value;
			}
			return null;
		}

		/// <summary>
		/// busId does not affect the result; the text depends only on failureId.
		/// </summary>
		public string GetFailureText(int failureId, int busId)
		{
			return GetFailureText(failureId);
		}

		public Ixmetia.IDTMKitRemote.Kernel.IFunction[] GetFunctions()
		{
			List<Ixmetia.IDTMKitRemote.Kernel.IFunction> list = new List<Ixmetia.IDTMKitRemote.Kernel.IFunction>();
			foreach (FunctionParameterDescriptor functionParameterObject in mParameterManager.FunctionParameterObjects)
			{
				list.Add(CreateRemoteFunction(functionParameterObject));
			}
			return list.ToArray();
		}

		/// <summary>
		/// Wraps every function descriptor for the given index without checking it against the
		/// device instances; an empty collection gives an empty array.
		/// </summary>
		public Ixmetia.IDTMKitRemote.Kernel.IFunction[] GetFunctions(int deviceIndex)
		{
			List<Ixmetia.IDTMKitRemote.Kernel.IFunction> list = new List<Ixmetia.IDTMKitRemote.Kernel.IFunction>();
			foreach (FunctionParameterDescriptor functionParameterObject in mParameterManager.FunctionParameterObjects)
			{
				list.Add(CreateRemoteFunction(functionParameterObject, deviceIndex));
			}
			return list.ToArray();
		}

		public string GetPrintHtml(ParameterAddressing[] parameterAddresses, string project, string pumpName, string customerName, string customerPhone, string languageKey, bool showMinMaxRangeOfParameter)
		{
			return mDocumentation.GetPrintHtml(parameterAddresses, project, pumpName, customerName, customerPhone, languageKey, showMinMaxRangeOfParameter);
		}

		public string GetPrintHtml()
		{
			return mDocumentation.GetPrintHtml();
		}

		public string GetPrintHtml(string project, string pumpName, string customerName, string customerPhone, string languageKey, bool showMinMaxRangeOfParameter)
		{
			return mDocumentation.GetPrintHtml(project, pumpName, customerName, customerPhone, languageKey, showMinMaxRangeOfParameter);
		}

		/// <summary>
		/// Unlike GetFunction, each descriptor that shares the data object gets its own wrapper.
		/// When there is no match, GetFunctionParameterDescriptors throws instead of returning an
		/// empty array.
		/// </summary>
		public Ixmetia.IDTMKitRemote.Kernel.IFunction[] GetFunctionsByInternalDataObjectId(int deviceIndex, int internalDataObjectId)
		{
			List<Ixmetia.IDTMKitRemote.Kernel.IFunction> list = new List<Ixmetia.IDTMKitRemote.Kernel.IFunction>();
			foreach (FunctionParameterDescriptor functionParameterDescriptor in GetFunctionParameterDescriptors(internalDataObjectId))
			{
				list.Add(CreateRemoteFunction(functionParameterDescriptor, deviceIndex));
			}
			return list.ToArray();
		}

		/// <summary>
		/// Same pattern as for functions, but GetParameterDescriptors also drops info-node
		/// descriptors before it decides that nothing matched.
		/// </summary>
		public Ixmetia.IDTMKitRemote.Kernel.IParameter[] GetParametersByInternalDataObjectId(int deviceIndex, int internalDataObjectId)
		{
			List<Ixmetia.IDTMKitRemote.Kernel.IParameter> list = new List<Ixmetia.IDTMKitRemote.Kernel.IParameter>();
			foreach (ParameterDescriptor parameterDescriptor in GetParameterDescriptors(internalDataObjectId))
			{
				list.Add(CreateRemoteParameter(parameterDescriptor, deviceIndex));
			}
			return list.ToArray();
		}

		/// <summary>
		/// Returns null when a non-info descriptor already exists for this data object. Only data
		/// objects without one get a wrapper around a placeholder descriptor.
		/// </summary>
		public Ixmetia.IDTMKitRemote.Kernel.IParameter CreateParameter(int deviceIndex, int internalDataObjectId)
		{
			if (mParameterManager.ParameterDescriptors.Where(ParameterFilterPredicate).FirstOrDefault((ParameterDescriptor x) => x.DataObject.InternalId == internalDataObjectId) != null)
			{
				return null;
			}
			// The data object must exist in the manager's list; otherwise ArgumentException is
			// thrown.
			DataObjectDescriptor dataObjectDescriptor = mParameterManager.DataObjects.FirstOrDefault((DataObjectDescriptor x) => x.InternalId == internalDataObjectId);
			if (dataObjectDescriptor == null)
			{
				throw new ArgumentException($"Unable to find a 'DataObject' with 'InternalId' '{internalDataObjectId}'.");
			}
			return CreateRemoteParameter(CreateDummyParameterDescriptor(dataObjectDescriptor), deviceIndex);
		}

		public Ixmetia.IDTMKitRemote.Kernel.IParameter[] GetParameters(int deviceIndex)
		{
			return CreateAllRemoteParameters(deviceIndex).Cast<Ixmetia.IDTMKitRemote.Kernel.IParameter>().ToArray();
		}

		/// <summary>
		/// Compares deviceIndex with each instance's DeviceAddress, so the index and the address
		/// are the same number here.
		/// </summary>
		private void ThrowArgumentExceptionIfDeviceIndexDoesNotExist(int deviceIndex)
		{
			if (mParameterManager.DeviceInstances.FirstOrDefault((DeviceInstance x) => x.DeviceAddress == deviceIndex) == null)
			{
				throw new ArgumentException($"No device instance with device index '{deviceIndex}' found.");
			}
		}

		private FunctionParameterDescriptor GetFunctionParameterDescriptor(int internalId)
		{
			FunctionParameterDescriptor functionParameterDescriptor = mParameterManager.FunctionParameterObjects.FirstOrDefault((FunctionParameterDescriptor x) => x.DataObject.InternalId == internalId);
			if (functionParameterDescriptor == null)
			{
				throw new ArgumentException($"Unable to find a 'FunctionParameterDescriptor' whose 'DataObject' has the 'InternalId' '{internalId}'.");
			}
			return functionParameterDescriptor;
		}

		/// <summary>
		/// An empty match throws ArgumentException, so callers always receive at least one
		/// descriptor.
		/// </summary>
		private IEnumerable<FunctionParameterDescriptor> GetFunctionParameterDescriptors(int internalId)
		{
			List<FunctionParameterDescriptor> list = mParameterManager.FunctionParameterObjects.Where((FunctionParameterDescriptor x) => x.DataObject.InternalId == internalId).ToList();
			if (list == null || !list.Any())
			{
				throw new ArgumentException($"Unable to find 'FunctionParameterDescriptors' whose 'DataObject' has the 'InternalId' '{internalId}'.");
			}
			return list;
		}

		/// <summary>
		/// Info-node descriptors are filtered out before the emptiness test, so a data object that
		/// only info nodes use also throws.
		/// </summary>
		private IEnumerable<ParameterDescriptor> GetParameterDescriptors(int internalId)
		{
			List<ParameterDescriptor> list = mParameterManager.ParameterDescriptors.Where((ParameterDescriptor x) => x.DataObject.InternalId == internalId && ParameterFilterPredicate(x)).ToList();
			if (list == null || !list.Any())
			{
				throw new ArgumentException($"Unable to find 'ParameterDescriptors' whose 'DataObject' has the 'InternalId' '{internalId}'.");
			}
			return list;
		}

		/// <summary>
		/// Picks the parameter descriptor subclass that matches the data object's runtime type,
		/// then assigns fixed placeholder label, menu number, InternalId, Id and access levels, so
		/// all placeholders look alike apart from their data object. For a data object type not
		/// listed in the switch, parameterDescriptor stays null and the first assignment after the
		/// switch throws NullReferenceException.
		/// </summary>
		private ParameterDescriptor CreateDummyParameterDescriptor(DataObjectDescriptor dataObjectDescriptor)
		{
			ParameterDescriptor parameterDescriptor = null;
			switch (dataObjectDescriptor)
			{
			case EnumDataObjectDescriptor _:
				parameterDescriptor = new EnumParameterDescriptor();
				break;
			case FloatDataObjectDescriptor _:
				parameterDescriptor = new FloatParameterDescriptor();
				break;
			case FunctionDataObjectDescriptor _:
				parameterDescriptor = new FunctionParameterDescriptor();
				break;
			case UIntDataObjectDescriptor _:
				parameterDescriptor = new UIntParameterDescriptor();
				break;
			case IntDataObjectDescriptor _:
				parameterDescriptor = new IntParameterDescriptor();
				break;
			case StringDataObjectDescriptor _:
				parameterDescriptor = new StringParameterDescriptor();
				break;
			case BoolDataObjectDescriptor _:
				parameterDescriptor = new BoolParameterDescriptor();
				break;
			case ListDataObjectDescriptor _:
				parameterDescriptor = new MultipleListViewNodeDescriptor();
				break;
			}
			parameterDescriptor.DataObject = dataObjectDescriptor;
			parameterDescriptor.Label = new Ixmetia.Common.Localization.Label(mKernel.Localization, "DummyParameter", "DummyParameter");
			parameterDescriptor.MenuNumber = "9-9-9";
			parameterDescriptor.InternalId = 99999;
			parameterDescriptor.Id = "Menu.9-9-9.99999";
			parameterDescriptor.ReadLevel = (AccessRights)(-1);
			parameterDescriptor.WriteLevel = (AccessRights)(-1);
			return parameterDescriptor;
		}

		/// <summary>
		/// RemoteFunction is built without the parameter logic factory, unlike RemoteParameter.
		/// </summary>
		private RemoteFunction CreateRemoteFunction(FunctionParameterDescriptor functionParameterDescriptor, int deviceIndex = 0)
		{
			return new RemoteFunction(functionParameterDescriptor, mParameterManager, mOnlineManager, mKernel, deviceIndex);
		}

		private RemoteParameter CreateRemoteParameter(ParameterDescriptor parameterDescriptor, int deviceIndex)
		{
			return new RemoteParameter(parameterDescriptor, mParameterManager, mOnlineManager, mKernel, mParameterLogicFactory, deviceIndex);
		}

		/// <summary>
		/// The info-node filter runs before the InternalId match, so an info node that shares the
		/// InternalId is passed over; when several non-info descriptors match, the first one wins.
		/// </summary>
		private RemoteParameter CreateRemoteParameterByInternalId(int internalId, int deviceIndex = 0)
		{
			ParameterDescriptor parameterDescriptor = mParameterManager.ParameterDescriptors.Where(ParameterFilterPredicate).FirstOrDefault((ParameterDescriptor parameter) => parameter.DataObject.InternalId == internalId);
			if (parameterDescriptor == null)
			{
				throw new ArgumentException($"Unable to find a 'ParameterDescriptor' whose 'DataObject' has the 'InternalId' '{internalId}'.");
			}
			return CreateRemoteParameter(parameterDescriptor, deviceIndex);
		}

		/// <summary>
		/// Info-node descriptors are excluded from every parameter lookup and listing here;
		/// RemoteParameterMenu applies the same type test to its own items.
		/// </summary>
		private bool ParameterFilterPredicate(ParameterDescriptor parameterDescriptor)
		{
			return !(parameterDescriptor is DRASATOR.DeviceDescription.ParameterDescriptors.InfoNodeParameterDescriptor);
		}

		private RemoteParameter CreateRemoteParameterById(string id, int deviceIndex = 0)
		{
			// Ids are compared with ordinary string equality, and the first non-info descriptor
			// with that Id wins.
			ParameterDescriptor parameterDescriptor = mParameterManager.ParameterDescriptors.Where(ParameterFilterPredicate).FirstOrDefault((ParameterDescriptor parameter) => parameter.Id == id);
			if (parameterDescriptor == null)
			{
				throw new ArgumentException($"Unable to find a 'ParameterDescriptor' with id '{id}'.");
			}
			return CreateRemoteParameter(parameterDescriptor, deviceIndex);
		}

		/// <summary>
		/// Lazy: wrappers are created only when the caller enumerates, and again on every
		/// enumeration.
		/// </summary>
		private IEnumerable<RemoteParameter> CreateAllRemoteParameters(int deviceIndex = 0)
		{
			return mParameterManager.ParameterDescriptors.Where(ParameterFilterPredicate).Select((ParameterDescriptor parameter) => CreateRemoteParameter(parameter, deviceIndex));
		}

		/// <summary>
		/// Lets ParameterManager's static selection decide which descriptors count as
		/// up/downloadable, without the info-node filter, and fixes device index 0 for every
		/// wrapper.
		/// </summary>
		private IEnumerable<RemoteParameter> CreateUpDownloadableRemoteParameters()
		{
			int deviceIndex = 0;
			return ParameterManager.GetUpDownloadableParameters(mParameterManager.ParameterDescriptors).Select((ParameterDescriptor parameter) => CreateRemoteParameter(parameter, deviceIndex));
		}
	}
}
