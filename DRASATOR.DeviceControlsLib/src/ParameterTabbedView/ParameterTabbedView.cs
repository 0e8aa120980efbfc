/*
 * Builds a WinForms parameter editor from the TabDeviceContainers list: one TabControl per device
 * container, top-level tab pages from Tab descriptions, and nested sub-tab controls. The content
 * of a sub-tab is built only when that sub-tab is selected or shown. That content is group boxes
 * of parameter controls and/or a UserControl loaded from an assembly, and it is torn down when
 * another sub-tab takes its place. Build must run after TabDeviceContainers is filled; only the
 * container whose Id equals the active id is visible, and SelectGroup switches between containers.
 * Every built ParameterControl is tracked so that online-state changes, focus requests and
 * PrepareToReleaseDTM2 can reach it, and accepted edits are sent on through GUIHelper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using Ixmetia.DTMKit;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Controls.Parameter;
using Ixmetia.DTMKit.Localisation;
using String = System.String;
using Ixmetia.DTMKit.Controls;
using DRASATOR.IDTMLib;
using DRASATOR.DTMLib;

namespace DRASATOR.DeviceControlsLib.ParameterTabbedView
{	
	/// <summary>
	/// Bildet das Fundament des TransPoint Geräte-DTM's
	/// </summary>	
	public class ParameterTabbedView : System.Windows.Forms.UserControl, IDtm2Component, IKSBParameterView
	{
		#region Attribute

		/// <summary>
		/// Raised from PrepareToReleaseDTM2 only when the edit data set still reports unsaved
		/// parameters, before the data set is released.
		/// </summary>
		public delegate void UnequalDataSetsOnClosing(ParameterDataSet editDataSet);
		public event UnequalDataSetsOnClosing UnequalDataSetsOnClosingEvent;

		/// <summary>
		/// The setter resizes the whole view; CreateParameterControlsInPanel uses it to fit the
		/// view to the flat panel it builds.
		/// </summary>
		public int ParameterViewHeight { get { return this.Height; } set { this.Height = value; } }

		private Panel mMainPanel;

		/// <summary>
		/// One TabControl per device container, each with the container Id in Tag; SelectGroup and
		/// HideAllTabControls iterate this list.
		/// </summary>
		private ArrayList mAllTabControls = new ArrayList();
		/// <summary>
		/// Starts at 1, so after Build only the container whose Id is 1 is visible until
		/// SelectGroup picks another.
		/// </summary>
		private int mCurrentActiveTabControlId = 1;

		/// <summary>
		/// The sub-tab page whose content was built last; DisposeOldTabControlContent empties it
		/// before the next page is built.
		/// </summary>
		TabPage mLastSelectedTabPage;

		/// <summary>
		/// Stays empty for the local constructor, which makes BuildEmbeddedControl do nothing.
		/// </summary>
		private string mDTMAssemblyFile = String.Empty;
		private ParameterDataSet mEditDataSet;
		public ParameterDataSet EditDataSet { get { return mEditDataSet; } }

		private ArrayList mEmbeddedControls = new ArrayList();
		public ArrayList EmbeddedControls { get { return mEmbeddedControls; } }
		/// <summary>
		/// Holds the ParameterControls of the currently built content only, because
		/// DisposeOldTabControlContent clears it on every sub-tab switch.
		/// </summary>
		private ArrayList mParameterControls = new ArrayList();
		private ParameterControlFactory mFactory = new ParameterControlFactory();

		private DRASATOR.DTMLib.DTMBO mBO;
		private GUIHelper mGUIHelper;

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Pixel layout constants; for example, in a group the second control sits at TOP_MARGIN 16
		/// + first height 20 + 2 = y 38.
		/// </summary>
		private const int LEFT_MARGIN = 16;
		private const int RIGHT_MARGIN = 20;
		private const int TOP_MARGIN = 16;
		private const int BOTTOM_MARGIN = 10;
		private const int MARGIN_BETWEEN_PARMETERCONTROLS = 2;
		private const int MARGIN_BETWEEN_GROUPBOXES = 10;
		private const int MINIMUM_GROUPBOX_HEIGHT = 5;

		
		/// <summary>
		/// Must be filled by the caller before Build; each entry becomes one TabControl.
		/// </summary>
		private ArrayList mTabDeviceContainers = new ArrayList();
		public ArrayList TabDeviceContainers { get { return mTabDeviceContainers; } }

		#endregion

		/// <summary>
		/// For embedded DTM controls
		/// </summary>
		public ParameterTabbedView(Ixmetia.DTMKit.DeviceDescription.ParameterDataSet editDataSet, 
									DTMBObase bo,
									String dtmAssemblyFile)
		{
			// mDTMAssemblyFile is assigned after the shared init, so the value passed here decides
			// whether embedded controls can be loaded.
			ParameterTabbedViewInit(editDataSet, bo);
			mDTMAssemblyFile = dtmAssemblyFile;
		}


		/// <summary>
		/// For local
		/// </summary>
		public ParameterTabbedView(Ixmetia.DTMKit.DeviceDescription.ParameterDataSet editDataSet, 
									DTMBObase bo)
		{
			ParameterTabbedViewInit(editDataSet, bo);
			mDTMAssemblyFile = String.Empty;
		}

		private void ParameterTabbedViewInit(	Ixmetia.DTMKit.DeviceDescription.ParameterDataSet editDataSet,
												DTMBObase bo)
		{
			InitializeComponent();

			mEditDataSet = editDataSet;
			mBO = bo as DRASATOR.DTMLib.DTMBO;
			mGUIHelper = new GUIHelper(mBO, "ParameterTabbedView");
		}


		public void Build()
		{
			foreach (TabDeviceContainer tabDevContainer in TabDeviceContainers)
			{
				TabControl tabControl = new TabControl();
				tabControl.Tag = tabDevContainer.Id;
				tabControl.Dock = DockStyle.Fill;
				tabControl.SelectedIndex = 0;        // second selection must be made in every case

				this.mMainPanel.Controls.Add(tabControl);
				mAllTabControls.Add(tabControl);

				// The Tag holds the container Id, so the match against the active id decides which
				// single container starts visible.
				if (mCurrentActiveTabControlId == Convert.ToInt32(tabControl.Tag))
				{
					tabControl.Visible = true;
				}
				else
				{
					tabControl.Visible = false;
				}

				// Only the tab pages and sub-tab controls are created here; parameter content of
				// sub-tabs waits for their selection events.
				foreach (Tab tab in tabDevContainer.TheFourMainTabs)
				{
					TabPage tabPage = BuildTab(tab);
					if (tabPage != null)
					{
						tabControl.TabPages.Add(tabPage);
					}
				}
			}

			// With exactly one container holding one top-level tab, the tab control is replaced by
			// a flat panel of parameter controls.
			if (mMainPanel.Controls.Count == 1)
			{
				TabControl tabControl = mMainPanel.Controls[0] as TabControl;
				if (tabControl.TabCount == 1)
				{
					CreateParameterControlsInPanel(tabControl);
				}
			}
		}

		/// <summary>
		/// Stacks every parameter of every group of the first tab page directly in one panel,
		/// without group boxes. With two controls of height 20, lastYPos goes 16, 38, 60, then +14
		/// gives a panel and view height of 74. The tab control is then removed from mMainPanel and
		/// the panel added in its place.
		/// </summary>
		private void CreateParameterControlsInPanel(TabControl deviceContainerTabControl)
		{
			Panel panel = new Panel();
			panel.Dock = DockStyle.Fill;
			int lastYPos = LEFT_MARGIN;

			foreach (TabParameterGroup tpGroup in (deviceContainerTabControl.TabPages[0].Tag as Tab).Groups)
			{
				foreach (Parameter param in tpGroup.Parameters)
				{
					ParameterControl pc = BuildParameterControl(param);
					pc.Location = new Point(LEFT_MARGIN, lastYPos);
					panel.Controls.Add(pc);
					lastYPos += pc.Height;
					lastYPos += MARGIN_BETWEEN_PARMETERCONTROLS;
				}
			}
			lastYPos += 14;
			panel.Height = lastYPos;
			ParameterViewHeight = panel.Height;

			mMainPanel.Controls.Remove(deviceContainerTabControl);
			mMainPanel.Controls.Add(panel);
		}


		/// <summary>
		/// Recurses into SubTabs, so a nested tab hierarchy becomes nested TabControls. On any
		/// exception it reports through Kernel.OnError and returns null, and callers skip null
		/// pages.
		/// </summary>
		private TabPage BuildTab(Tab tab)
		{
			try
			{
				TabPage tabPage = new TabPage();
				tabPage.Text = tab.Label.Text.Value;
				tabPage.Tag = tab;
				tabPage.AutoScroll = true;
				tabPage.Click +=new EventHandler(OnTabPageClick);

				if (tab.SubTabs != null && tab.SubTabs.Count > 0)
				{
					TabControl tabControl = new TabControl();
					// Both events rebuild the content, so a sub-tab gets content when selected and
					// also when its parent page first becomes visible.
					tabControl.SelectedIndexChanged += new EventHandler(OnSubTabControl_Selected_Or_VisibleChanged);
					tabControl.VisibleChanged +=new EventHandler(OnSubTabControl_Selected_Or_VisibleChanged);

					foreach (Tab subTab in tab.SubTabs)
					{
						TabPage subTabPage = BuildTab(subTab);
						if (subTabPage != null)
						{
							tabControl.TabPages.Add(subTabPage);
						}
					}

					tabControl.Dock = DockStyle.Fill;
					tabPage.Controls.Add(tabControl);
				}

				return tabPage;
			}
			catch(Exception ex)
			{
				mBO.Kernel.OnError("Error on creating TabPage for tab '" + tab.Label.Text.Value + "'", ex);
			}
			return null;
		}


		/// <summary>
		/// Loads the assembly from the file URI, creates the type named by tab.EmbeddedDTMPO, and
		/// docks it into the page as a UserControl. It then initialises it with the edit data set
		/// and business object, and records it as an IDtm2Component so PrepareToReleaseDTM2 can
		/// release it. Any failure is reported with a localised message formatted with the
		/// exception type name.
		/// </summary>
		private void BuildEmbeddedControl(Tab tab, TabPage tabPage)
		{
			if (mDTMAssemblyFile != String.Empty)
			{
				String embdeddedDTMPO = tab.EmbeddedDTMPO;

				try
				{
					Object obj =  Assembly.LoadFrom(new Uri(mDTMAssemblyFile).ToString())
						.CreateInstance(embdeddedDTMPO, false);

					tabPage.SuspendLayout();

					UserControl c = (UserControl)obj;
					c.Dock = DockStyle.Fill;

					c.Location = new Point(0, 0);
					tabPage.Controls.Add(c);

					// Layout is resumed before InitDtm2 runs, so the embedded control is already
					// parented when it initialises.
					tabPage.ResumeLayout(false);

					(c as DTMPO).InitDtm2(mEditDataSet, mBO);

					mEmbeddedControls.Add((c as IDtm2Component));

				}
				catch (System.Exception ex)
				{
					String message = Ixmetia.DTMKit.Localisation.Manager.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "ERR_TEXT_ON_LOADING_EMBEDDED_CONTROL");
					mBO.Kernel.OnError(String.Format(message, ex.GetType().ToString()), ex);
				}


			}

		}

		/// <summary>
		/// Group boxes on the last page are released and disposed with their ParameterControl
		/// children; other controls on the page are only removed.
		/// </summary>
		private void DisposeOldTabControlContent()
		{
			// The controls are copied before Clear because Clear changes the live collection; each
			// control is released first, then detached, and only then disposed.
			if (mLastSelectedTabPage != null)
			{
				List<GroupBox> oldGroupBoxes = new List<GroupBox>();
				foreach (Control control in mLastSelectedTabPage.Controls)
				{
					GroupBox groupBox = control as GroupBox;
					if (groupBox == null)
					{
						continue;
					}
					ArrayList oldControls = new ArrayList(groupBox.Controls);
					foreach(ParameterControl pc in groupBox.Controls)
					{
						pc.PrepareToRelease();
					}
					groupBox.Controls.Clear();
					foreach (ParameterControl pc in oldControls)
					{
						pc.Dispose();
					}
					oldGroupBoxes.Add(groupBox);
				}
				// Emptying the list here means focus and online-state calls afterwards reach only
				// controls built for the new page.
				mParameterControls.Clear();
				mLastSelectedTabPage.Controls.Clear();
				foreach (GroupBox groupBox in oldGroupBoxes)
				{
					groupBox.Dispose();
				}
			}
		}

		/// <summary>
		/// Finds the selected page by comparing tab text, not by index, so with duplicate labels
		/// the first matching page is built. A page can get both group boxes and an embedded
		/// control, and it becomes the page disposed on the next switch.
		/// </summary>
		private void BuildNewTabControlContent(TabControl currentVisibleTabControl)
		{
			foreach (TabPage tabPage in currentVisibleTabControl.TabPages)
			{
				if (tabPage.Text == currentVisibleTabControl.SelectedTab.Text)
				{
					Tab actTab = tabPage.Tag as Tab;

					if (actTab.Groups != null && actTab.Groups.Count > 0)
					{
						BuildGroups(actTab, tabPage);
					}

					if (actTab.EmbeddedDTMPO != String.Empty)
					{
						BuildEmbeddedControl(actTab, tabPage);  
					}
					mLastSelectedTabPage = tabPage;
					break;
				}
			}
		}


		/// <summary>
		/// Stacks group boxes vertically and grows the tab page around each one; a first box of
		/// height 60 at y 16 puts the next box at 16 + 60 + 10 = 86.
		/// </summary>
		private void BuildGroups(Tab tab, TabPage tabPage)
		{			
			int lastYPos = TOP_MARGIN;

			foreach (TabParameterGroup tabParameterGroup in tab.Groups)
			{
				GroupBox groupBox = BuildGroup(tabParameterGroup);
				AddTabParameterGroup(groupBox, tabPage, lastYPos);

				lastYPos += groupBox.Height + MARGIN_BETWEEN_GROUPBOXES;

				AdjustControlSize(groupBox, tabPage);
			}
		}

		/// <summary>
		/// The box starts at size 0 and grows with each added control: a 200x20 control at y 16
		/// makes it 220 wide and 16 + 20 + 10 = 46 high. On error it reports and returns null.
		/// </summary>
		private GroupBox BuildGroup(TabParameterGroup group)
		{
			int lastYPos = TOP_MARGIN;

			try
			{
				GroupBox groupBox = new GroupBox();
				groupBox.Size = new System.Drawing.Size(0, 0);
				groupBox.Text = group.Label.Text.Value;

				foreach (Parameter param in group.Parameters)
				{
					ParameterControl pc = BuildParameterControl(param);
					AddParameterControl(pc, groupBox, lastYPos);

					lastYPos += pc.Size.Height + MARGIN_BETWEEN_PARMETERCONTROLS;
					AdjustControlSize(pc, groupBox);
				}
				return groupBox;
			}
			catch (Exception ex)
			{
				mBO.Kernel.OnError("Error on creating GroupBox for TabParameterGroup", ex);
			}
			return null;
		}


		/// <summary>
		/// Only ever grows the parent, never shrinks it: width becomes child width + 20 when the
		/// child is wider, and height reaches the child's bottom + 10.
		/// </summary>
		private void AdjustControlSize(Control childControl, Control parentControl)
		{
			if (childControl.Width > parentControl.Width)
			{
				parentControl.Width = childControl.Width + RIGHT_MARGIN;
			}

			int newHeight = childControl.Location.Y + childControl.Height + BOTTOM_MARGIN;
			if (parentControl.Height < newHeight)
			{
				parentControl.Height = newHeight;
			}
		}

		/// <summary>
		/// Creates the control through the factory, builds its content and registers it in
		/// mParameterControls. Controls start enabled only when the kernel is Online, with the
		/// user's rights applied. On error it reports and returns null.
		/// </summary>
		public ParameterControl BuildParameterControl(Parameter p)
		{
			try
			{
				ParameterControl pc = mFactory.CreateParameterControl(p, mEditDataSet, mBO.Kernel);
				pc.ShowGroupIdentifier = false;
				pc.BuildContent();
				
				// The handler is attached only when no delegate is set yet, so a control already
				// wired elsewhere is not subscribed twice.
				if (pc.OnAcceptChangedParameter == null)
				{
					pc.OnAcceptChangedParameter +=new AcceptChangedParamDelegate(OnAcceptChangedParameter_Received);
				}

				mParameterControls.Add(pc);

				bool enable = false;
				if (mBO.Kernel.State == DTMState.Online)
				{
					enable = true;
				}


				pc.EnableDisableControl(enable, mBO.Kernel.UserInformation.Rights, true);

				return pc;
			}
			catch (Exception ex)
			{
				mBO.Kernel.OnError("Error on creating ParameterControl for parameter '" + p.Name + "'", ex);
			}
			return null;
		}


		/// <summary>
		/// Added ParameterControl an deren GroupBox
		/// </summary>
		/// <param name="parameterControl"></param>
		/// <param name="tabParameterGroup"></param>
		/// <param name="yLocation"></param>
		private void AddParameterControl(ParameterControl parameterControl, GroupBox tabParameterGroup, int yLocation)
		{
			parameterControl.Location = new System.Drawing.Point(LEFT_MARGIN, yLocation);
			tabParameterGroup.Controls.Add(parameterControl);
		}


		/// <summary>
		/// Es wird die Gruppen-Box an den TabPage gehangen.
		/// Danach muss man die Elemente in die Group-Box reinhängen.
		/// </summary>
		/// <param name="tabParameterGroup"></param>
		/// <param name="tabPage"></param>
		private void AddTabParameterGroup(GroupBox tabParameterGroup, TabPage tabPage, int yLocation)
		{
			tabParameterGroup.Location = new System.Drawing.Point(LEFT_MARGIN, yLocation);
			tabPage.Controls.Add(tabParameterGroup);
		}


		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Ixmetia Controls Abschnitt11.1.2004

		private void InitializeComponent()
		{
			this.mMainPanel = new System.Windows.Forms.Panel();
			this.SuspendLayout();

			// 
			// mMainPanel
			// 
			this.mMainPanel.AutoScroll = true;
			this.mMainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mMainPanel.Location = new System.Drawing.Point(0, 0);
			this.mMainPanel.Name = "mMainPanel";
			this.mMainPanel.Size = new System.Drawing.Size(573, 254);
			this.mMainPanel.TabIndex = 0;
			// 
			// ParameterTabbedView
			// 
			this.Controls.Add(this.mMainPanel);
			this.Name = "ParameterTabbedView";
			this.Size = new System.Drawing.Size(573, 254);
			this.ResumeLayout(false);
		}

		#endregion 


		#region IDtm2Component

		/// <summary>
		/// Order matters: parameter controls are unhooked, released and disposed, then embedded
		/// components are released. Next the unsaved-data event fires while the data set is still
		/// usable, and only then are the data set and GUI helper released.
		/// </summary>
		public virtual void PrepareToReleaseDTM2()
		{
			foreach (ParameterControl pc in mParameterControls)
			{
				if (pc.OnAcceptChangedParameter != null)
				{
					pc.OnAcceptChangedParameter -= new AcceptChangedParamDelegate(OnAcceptChangedParameter_Received);
                }
                pc.PrepareToRelease();
                pc.Dispose();

            }
			mParameterControls.Clear();

			foreach (IDtm2Component idtm in mEmbeddedControls)
			{
				if (idtm != null)
				{
					idtm.PrepareToReleaseDTM2();
				}
			}
			if (mEditDataSet.ExistsUnsavedParameters)
			{
				if (UnequalDataSetsOnClosingEvent != null)
				{
					UnequalDataSetsOnClosingEvent(mEditDataSet);
				}
			}

			mEditDataSet.Parent.PrepareToRelease(mEditDataSet);

			//Release GuiHelper
			if (mGUIHelper != null)
			{
				mGUIHelper.PrepareToRelease();
			}

		}

		/// <summary>
		/// Not supported for this view; any read throws NotSupportedException.
		/// </summary>
		public List<IDtm2Component> Childs
		{
			get
			{
				throw new NotSupportedException();
			}
		}

        /// <summary>
        /// Forwards to InitDTM2, which throws for this view; the view is initialised through its
        /// constructors instead.
        /// </summary>
        public void InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo) => InitDTM2(dataSet as ParameterDataSet, bo);
		public void InitDTM2(ParameterDataSet dataSet, Ixmetia.DTMKit.DTMBObase BO)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// When called from a non-UI thread, the update is marshalled asynchronously with
		/// BeginInvoke, so it runs later on the control's thread.
		/// </summary>
		public void OnlineStateChanged(bool isOnline)
		{
			if (this.InvokeRequired)
			{
				BeginInvoke(new Ixmetia.DTMKit.DeviceDescription.ParameterDataSet.OnlineStateChangedEventHandler(this.AdjustParameterControlsVisibility), new object[]{isOnline});
				return;
			}
			this.AdjustParameterControlsVisibility(isOnline);
		}

		private void AdjustParameterControlsVisibility(bool isOnline)
		{
			foreach (ParameterControl pc in mParameterControls)
			{
				pc.EnableDisableControl(isOnline, mBO.Kernel.UserInformation.Rights, true);
			}
		}

		#endregion			


		#region IKSBParameterView

		/// <summary>
		/// Shows the container with the given Id, hiding all others, but only when it differs from
		/// the active one. It then selects the top-level tab with the given index in that
		/// container.
		/// </summary>
		void IKSBParameterView.SelectGroup(int selectedDeviceContainerId, int selectedGroupIndex)
		{
			foreach (TabControl tabControl in mAllTabControls)
			{
				if (selectedDeviceContainerId == Convert.ToInt32(tabControl.Tag))
				{
					if (mCurrentActiveTabControlId != selectedDeviceContainerId)
					{
						mCurrentActiveTabControlId = selectedDeviceContainerId;
						HideAllTabControls();
						tabControl.Visible = true;
					}
					tabControl.SelectedIndex = selectedGroupIndex;
				}
            }
		}

		private void HideAllTabControls()
		{
			foreach (TabControl tabControl in mAllTabControls)
			{
				tabControl.Visible = false;
			}
		}


		private void OnTabPageClick(object sender, EventArgs e)
		{
			(sender as TabPage).Focus();
		}

		/// <summary>
		/// Any accepted change sends the whole edit data set through the GUI helper, not just the
		/// changed parameter.
		/// </summary>
		void OnAcceptChangedParameter_Received(ParameterControl pctrl)
		{
			mGUIHelper.TransmitChanges(mEditDataSet);
		}

		#endregion


		/// <summary>
		/// Rebuilding on every selection or visibility change keeps one sub-tab's controls alive at
		/// a time.
		/// </summary>
		private void OnSubTabControl_Selected_Or_VisibleChanged(object sender, EventArgs e)
		{
			DisposeOldTabControlContent();
			BuildNewTabControlContent(sender as TabControl);
		}

		/// <summary>
		/// Searches only the currently built controls, so a parameter on a page that has not been
		/// built yet gets no focus.
		/// </summary>
		public void SetFocusToParameter(Parameter param)
		{
			foreach (ParameterControl pc in mParameterControls)
			{
				if(pc.Parameter == param)
				{
					pc.Focus();
					break;
				}
			}
		}
	}
}
