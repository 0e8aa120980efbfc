/*
 * Shows one parameter group as a navigation page whose view is a Parameter.ListControl, and names
 * the page after the group. The page forwards the list control's accepted-change notifications
 * through its own public delegate. Release, read-only and online-enable calls are passed straight
 * on to the list control. PrepareToRelease also disposes the view, so View must not be shown again
 * after it.
 */
using System.Windows.Forms;
using System.Collections;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Controls.Parameter;

namespace Ixmetia.DTMKit.Controls.Navigation
{
	/// <summary>
	/// A parameter type page that displays a list of parameters.
	/// </summary>
	public class ParameterPage : Page
	{
		/// <summary>
		/// Receives the parameter control whose changed value the list accepted. The owner sets it
		/// after construction; the constructor only wires the inner list to the relay method.
		/// </summary>
		public AcceptChangedParamDelegate OnAcceptChangedParameter;
		#region mParameterView
		Parameter.ListControl mParameterView;

		/// <summary>
		/// Returns the list control of the page.
		/// </summary>
		public Parameter.ListControl ParameterView
		{
			get
			{
				return mParameterView;
			}
		}
		#endregion

		#region Overrides
		protected override Control GetControl() {return mParameterView;}
		#endregion

		#region ReadOnly
		/// <summary>
		/// Returns the R/O state of the list control.
		/// </summary>
		public override bool ReadOnly
		{
			get
			{
				// Read-only state comes only from the list control. The page keeps no state of its
				// own.
				return ParameterView.ReadOnly;
			}
		}
		#endregion

		#region Constructor
        public ParameterPage(bool directMode, bool directDeviceAccess, Kernel kernel, ParameterGroup grp, Manager manager, ParameterDataSet editDataSet, IParameterControlFactory parameterControlFactory, Hashtable allGUIGroups) : base(grp.Name)
		{
			mParameterView = new Parameter.ListControl(directMode, directDeviceAccess, grp, kernel, manager, editDataSet, parameterControlFactory, allGUIGroups);

			// Add the navigation panel
			mParameterView.Location = new System.Drawing.Point(1, 1);
			mParameterView.Size = new System.Drawing.Size(100, 100);
			mParameterView.Dock = DockStyle.Fill;
			// The relay is attached only when the list control has no subscriber right after
			// construction. If it already has one, notifications from the list never reach
			// OnAcceptChangedParameter.
			if (mParameterView.OnAcceptChangedParameter == null)
			{
				mParameterView.OnAcceptChangedParameter += new AcceptChangedParamDelegate(OnAcceptChangedParameter_Received);
			}
		}

		private void OnAcceptChangedParameter_Received(ParameterControl pctrl)
		{
			// If the owner never assigned a handler, the notification is dropped.
			if (OnAcceptChangedParameter != null)
			{
				OnAcceptChangedParameter(pctrl);
			}
		}

		#endregion

		#region prepareToRelease
		public override void PrepareToRelease()
		{
			// The list control is released first and then disposed. After this the View property
			// returns a disposed control.
			mParameterView.PrepareToRelease();
			mParameterView.Dispose();
		}
		#endregion

		public void EnableDisableParameterControls(bool isOnline)
		{
			mParameterView.EnableDisableParameterControls(isOnline);
		}
	}
}
