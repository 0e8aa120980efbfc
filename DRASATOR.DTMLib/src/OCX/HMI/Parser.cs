/*
 * Gives a character display's navigation the parameter tree of one view. It counts and lists
 * visible parameters and subgroups, maps enum values to sorted indices, and reads, uploads,
 * downloads or saves parameter values. The constructor picks the data set and the view, after
 * which LoadItem walks a stack of visible indices from the view's root group to the selected group
 * or parameter. When numbering visible items, GetSequence and LoadItem both count parameters
 * before subgroups. The enum key cache is filled by the enum methods and cleared by every LoadItem
 * call.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Ixmetia.Common.Localization;
using Ixmetia.ProtocolContract;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Controls.DTMActiveX;
using Ixmetia.Common;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Engine;

namespace DRASATOR.DTMLib.OCX.HMI
{
    using Parameter = Ixmetia.DTMKit.DeviceDescription.Parameter;
    using Manager = Ixmetia.DTMKit.DeviceDescription.Manager;
	/// <summary>
	/// Parameter Parser for Editor
	/// </summary>
	internal class Parser : ParameterUIBase
	{
		private Ixmetia.DTMKit.Engine.Kernel	mKernel;
		private ParameterView      		mView;
		private Manager					mManager;
		private IAccessRights   		mCurrentRights;
		private OnlineManager			mOnlineManager;
		private ParameterDataSet 		mCurrentDataset;
		/// <summary>
		/// Id of the last transfer started here, cleared by TransferFinishedEventHandler when the
		/// matching id arrives.
		/// </summary>
		private string            		mTransferUUid = "";
		private ArrayList				mEnumKeys;		// enumeration key cache
		private DateTime				mTimeValue;		// time of the last value request

		/// <summary>
		/// Embedded controls use the DTM2 data set, and others the set for functionId; either way
		/// mCurrentDataset then refers to the base edit set. name returns the chosen view's group
		/// name, or stays empty and mView stays null when no view is found.
		/// </summary>
		public Parser(DTMPO po, DTMBObase bo, int functionId, out string name, int deviceContainerId) : base(po)
		{
			if (po.IsEmbeddedControl)
			{
				InitDtm2(po.DTM2DataSet, bo);
			}
			else
			{
				Init(bo, functionId);
			}

			mCurrentDataset = mEditDataSet; //using base class field is safer in this case
			name = "";

			mKernel = bo.Kernel;
			Parameters parameters = bo.Kernel.Configuration.Parameters as Parameters;
			mManager = parameters.Manager;
			mOnlineManager = parameters.OnlineManager;

			mCurrentRights = bo.Kernel.UserInformation.Rights;

			Ixmetia.DTMKit.Engine.Function function = bo.Kernel.Configuration.Functions.List.Get(functionId);

			// A deviceContainerId of -1 means no container, so the first visible view in mViews is
			// used instead.
			if (po.IsEmbeddedControl && deviceContainerId != -1)
			{
				DeviceContainer device = ((DRASATOR.DTMLib.Engine.Kernel)mBO.Kernel).GetDeviceContainerById(deviceContainerId);
				mView = device.CombinedViewOnSubDevices;
				name = mView.Group.Name;
			}
			else
			{
				foreach (ParameterView view in mViews.View.Values)
				{
					if (view.Visible == false)
					{
						continue;
					}
					mView = view;
					name = view.Group.Name;
					break;
				}
			}
		}

		public DRASATORDevice GetDeviceType()

			// Returns device type
		{
			return ((DRASATOR.DTMLib.Engine.Kernel) mKernel).DRASATORDeviceType;
		}

		/// <summary>
		/// A parameter is visible only if it passes the visibility check for the current rights and
		/// online state and is available in the current data set.
		/// </summary>
		private bool IsVisible(Parameter param) 
		{
			if (!param.CheckVisibility(IsOnline(), true, mCurrentRights, true)) 
			{
				return false;
			}
            
			if(!IsAvailable(param)) 
			{
				return false;
			}
            
			return true;
		}

		/// <summary>
		/// A group also needs at least one visible child. This recurses through GetVisibleCount, so
		/// a group holding only hidden or empty subgroups is hidden too.
		/// </summary>
		private bool IsVisible(ParameterGroup group)
		{
			if (!group.Visible(this.mCurrentRights, ParameterGroup.CallingDialog.ParameterDialog))
			{
				return false;
			}

			if (!IsAvailable(group)) 
			{
				return false;
			}

			if (GetVisibleCount(group) == 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Counts direct children only: visible subgroups plus visible parameters.
		/// </summary>
		public int GetVisibleCount(ParameterGroup group)
		{
			int visibleCount = 0;
			int groupCount = group.Groups.Count;
			int paramCount = group.Parameters.Count;

			if (groupCount > 0)
			{
				for (int g = 0; g < groupCount; g++)
				{
					ParameterGroup subGroup = group.Groups[g] as ParameterGroup;
					if (IsVisible(subGroup))
					{
						visibleCount++;
					}
				}
			}

			for (int p = 0; p < paramCount; p++)
			{
				Parameter param = group.Parameters[p] as Parameter;
				if (IsVisible(param))
				{
					visibleCount++;
				}
			}

			return visibleCount;
		}

		/// <summary>
		/// Returns count labels for the visible items of group, starting at the first-th one, with
		/// parameters before subgroups; rows past the last visible item stay empty. For example, 2
		/// visible parameters, 1 visible subgroup, first 1 and count 3 give the second parameter,
		/// the subgroup and "".
		/// </summary>
		public string[] GetSequence(ParameterGroup group, int first, int count)
		{
			string[] result = new string[count];
			int groupCount = group.Groups.Count;
			int paramCount = group.Parameters.Count;
			int row = 0;
			int param = 0;
			int visibleIndex = 0;
			int group1 = 0;

			while (row < count)
			{
				result[row] = "";

				if (param < paramCount)
				{
					Parameter parameter = group.Parameters[param] as Parameter;
					if (IsVisible(parameter))
					{
						if (visibleIndex++ >= first)
						{
							result[row] = parameter.Label.Text.Value;
							row++;
						}
					}
				}
				else if (group1 < groupCount)
				{
					ParameterGroup subGroup = group.Groups[group1] as ParameterGroup;
					group1++;
					if (IsVisible(subGroup))
					{
						if (visibleIndex++ >= first)
						{
							result[row] = subGroup.Label.Text.Value;
							row++;
						}
					}
				}
				else
				{
					break;
				}
				// param advances on every pass, including subgroup passes, so once it reaches
				// paramCount the loop stays in the subgroup branch.
				param++;
			}
			return result;
		}

		/// <summary>
		/// Keys are sorted once per selected item and cached, and index counts positions in that
		/// sorted order. Indices outside the range give empty rows, as do keys without a label.
		/// </summary>
		public string[] GetEnumSequence(Enumeration myEnum, int first, int count)
		{
			if (mEnumKeys == null)
			{
				mEnumKeys = new ArrayList(myEnum.Keys);
				mEnumKeys.Sort();
			}

			string[] result = new string[count];
			int row = 0;
			int index = first;
			while (row < count)
			{
				result[row] = "";
				if ((index >= 0) && (index < myEnum.Values.Count))
				{
					long value = System.Convert.ToInt64(mEnumKeys[index]);
					Ixmetia.Common.Localization.Label label = myEnum[value];
					if (label != null)
					{
						result[row] = label.Text.Value;
					}
				}
				row++;
				index++;
			}
			return result;
		}

		/// <summary>
		/// Returns the position of the value's key in the sorted key list, or -1 when it is absent.
		/// </summary>
		public int GetEnumIndex(Enumeration myEnum, ParameterValue value)
		{
			if (mEnumKeys == null)
			{
				mEnumKeys = new ArrayList(myEnum.Keys);
				mEnumKeys.Sort();
			}

			long longKey = System.Convert.ToInt64(value.Value);
			return mEnumKeys.IndexOf(longKey);
		}

		/// <summary>
		/// Maps a sorted index back to its key. Returns 0 when no enum method has filled the cache
		/// since the last LoadItem.
		/// </summary>
		public long GetEnumValue(Enumeration myEnum, int index)
		{
			if (mEnumKeys == null)
			{
				return 0;
			}
			return System.Convert.ToInt64(mEnumKeys[index]);
		}

		/// <summary>
		/// Each stack entry is a visible index at one level, starting from the view's root group,
		/// and active is the index at the last level. A parameter match ends the walk. At the last
		/// level, param comes back with value null and parent set to its group; at an earlier level
		/// the value is read and parent is null. A subgroup match descends, and no match sets group
		/// to null and returns false.
		/// </summary>
		public bool LoadItem(ArrayList selectionStack, int active, out ParameterGroup parent, out ParameterGroup group, out Parameter param, out ParameterValue value)
		{
			param = null;
			parent = null;
			group = mView.Group;
			value = null;
			mEnumKeys = null;

			for (int i = 0 ; i <= selectionStack.Count ; i++)
			{
				int select = (i < selectionStack.Count) ? (int) selectionStack[i] : active;
				int visibleIndex = 0;

				parent = group;

				if (group.Parameters.Count > 0)	// unused for top level
				{
					// Search in Parameters
					for (int param1 = 0 ; param1 < group.Parameters.Count ; param1++)
					{
						param = parent.Parameters[param1] as Parameter;
						if ( !IsVisible(param) )
						{
							continue;
						}

						if (select == visibleIndex)
						{
							if (i < selectionStack.Count)
							{
								value = GetParameterValue(param);
								parent = null;
							}

							return true;
						}
						visibleIndex++;
					}
					param = null;
				}

				// Search in ParameterGroups
				int groupCount = group.Groups.Count;
				int group1;
				for (group1 = 0 ; group1 < groupCount ; group1++)
				{
					ParameterGroup newGroup = group.Groups[group1] as ParameterGroup;

					// Top-level groups (i == 0) are counted without the visibility check.
					if ( i > 0 && !IsVisible(newGroup) )
					{
						continue;
					}

					if (select == visibleIndex)
					{
						group = newGroup;
						break;
					}
					visibleIndex++;

				}

				if (group1 != groupCount)
				{
					continue;
				}

				group = null;
				return false;
			}

			// Every level selected a group, so group is the last one and param is null.
			return true;
		}

		/// <summary>
		/// When online, the value is first uploaded from the device and then read from the data
		/// set.
		/// </summary>
		public ParameterValue GetParameterValue(Parameter mParam)
		{
			if ((mOnlineManager != null) && IsOnline())
			{
				UploadValue(mParam);
			}

			return mCurrentDataset.Read(mParam);
		}

		/// <summary>
		/// Offline the call does nothing; online it downloads just this parameter under a new
		/// transfer id.
		/// </summary>
		public void PerformFunction(Parameter param)
		{
			if ((mOnlineManager != null) && IsOnline())
			{
				mTransferUUid = Guid.NewGuid().ToString();
				ArrayList paramArr = new ArrayList();
				paramArr.Add(param);
				mOnlineManager.Download(mTransferUUid , paramArr , mCurrentDataset , false , false , true , false );
			}
		}

		/// <summary>
		/// Online, the base class downloads the edited values; offline, the data set is saved to
		/// its parent.
		/// </summary>
		public void AcceptValue(Parameter param)
		{
			mCurrentDataset.Read(param);

			if (IsOnline())
			{
				Download();
			}
			else
			{
				mCurrentDataset.Save(mCurrentDataset.Parent, false);
			}
		}

		public bool IsOnline()
		{
			return mCurrentDataset.IsOnlineData;
		}

		public bool IsEditEnabled(Parameter param)
		{
			return param.IsEditEnabled(mCurrentDataset, mKernel.UserInformation.Rights);
		}

		public bool IsAvailable(Parameter param) 
		{
			return param.IsAvailable ( mCurrentDataset );
		}

		public bool IsAvailable(ParameterGroup group) 
		{
			return group.IsAvailable ( mCurrentDataset );
		}

		/// <summary>
		/// Follows the first parameter, or else the first subgroup, down the tree, and returns
		/// empty when a group has neither.
		/// </summary>
		public string GetSubdeviceName(ParameterGroup group)
		{
			if (group.Parameters.Count > 0)
			{
				return GetSubdeviceName(group.Parameters[0] as Parameter);
			}
			if (group.Groups.Count > 0)
			{
				return GetSubdeviceName(group.Groups[0] as ParameterGroup);
			}
			return "";
		}

		public string GetSubdeviceName(Parameter param)
		{
			// The parameter's DeviceAddressIndex selects the sub-device within the device type.
			return ((DRASATOR.DTMLib.Engine.Kernel) this.mKernel).DRASATORDeviceType.SubDevices[param.DeviceAddressIndex].TypeName;
		}

		private void UploadValue(Parameter param)
		{
			// A new transfer id is issued per upload, and the request time is kept in mTimeValue.
			mTransferUUid = Guid.NewGuid().ToString();

			mTimeValue = DateTime.Now;
			ArrayList paramArr = new ArrayList();
			paramArr.Add(param);
			mOnlineManager.Upload(mTransferUUid , paramArr , mCurrentDataset , true );
			Unmodified();
		}

		/// <summary>
		/// The data set now holds the device's values, not edited ones.
		/// </summary>
		private void Unmodified()
		{
			mCurrentDataset.DataSourceState = Ixmetia.DTMKit.FDT.DataSourceState.Online;
		}

		private void TransferFinishedEventHandler(string uuid)
		{
			// Only the current id is cleared, so completion of an older transfer leaves a newer
			// one pending.
			if ( mTransferUUid.Equals ( uuid ) )
			{
				mTransferUUid = "";
			}
		}
	}
}
