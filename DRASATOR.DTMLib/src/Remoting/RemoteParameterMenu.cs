/*
 * Presents one menu group of the device description as a remote menu for a fixed device index.
 * Each property read builds a new list: Parameters asks the owning IParameters6 for one parameter
 * per non-info parameter item, looked up by Id, and SubMenus wraps each nested menu group in a new
 * RemoteParameterMenu that shares the same index and parameters object, so the tree is built one
 * level at a time as callers descend.
 */
using System;
using System.Collections.Generic;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using Ixmetia.Common.Remoting;
using Ixmetia.DTMKit.Localisation;
using Ixmetia.IDTMKitRemote;
using Ixmetia.IDTMKitRemote.Kernel;

namespace DRASATOR.DTMLib.Remoting
{
	public class RemoteParameterMenu : RemotingObject, IParameterMenu
	{
		private readonly int mDeviceIndex;
		private readonly IParameters6 mParameters;
		private readonly MenuGroupDescriptor mMenuGroupDescriptor;

		public RemoteParameterMenu(int deviceIndex, IParameters6 parameters, MenuGroupDescriptor menuGroupDescriptor)
		{
			if (parameters == null)
			{
				throw new ArgumentNullException("parameters");
			}
			if (menuGroupDescriptor == null)
			{
				throw new ArgumentNullException("menuGroupDescriptor");
			}
			mDeviceIndex = deviceIndex;
			mParameters = parameters;
			mMenuGroupDescriptor = menuGroupDescriptor;
		}

		/// <summary>
		/// A new proxy label is created on every read.
		/// </summary>
		public ILabel Label => new RemoteProxyLabel(mMenuGroupDescriptor.Label);

		public AccessRights ReadRights => mMenuGroupDescriptor.ReadLevel;

		public AccessRights WriteRights => mMenuGroupDescriptor.WriteLevel;

		public string Id => mMenuGroupDescriptor.Id;

		public List<IParameter5> Parameters
		{
			get
			{
				List<IParameter5> list = new List<IParameter5>();
				// Items that are neither parameter descriptors nor menu groups show up in neither
				// Parameters nor SubMenus.
				foreach (MenuDescriptor item in mMenuGroupDescriptor.Items)
				{
					if (item is ParameterDescriptor parameterDescriptor && !(parameterDescriptor is DRASATOR.DeviceDescription.ParameterDescriptors.InfoNodeParameterDescriptor))
					{
						// The cast assumes that the returned parameter implements IParameter5;
						// otherwise it throws InvalidCastException. An unknown device index or Id
						// throws from GetParameter.
						list.Add((IParameter5)mParameters.GetParameter(mDeviceIndex, parameterDescriptor.Id));
					}
				}
				return list;
			}
		}

		public List<IParameterMenu> SubMenus
		{
			get
			{
				List<IParameterMenu> list = new List<IParameterMenu>();
				foreach (MenuDescriptor item in mMenuGroupDescriptor.Items)
				{
					if (item is MenuGroupDescriptor menuGroupDescriptor)
					{
						list.Add(new RemoteParameterMenu(mDeviceIndex, mParameters, menuGroupDescriptor));
					}
				}
				return list;
			}
		}
	}
}
