/*
 * Builds one DeviceInstanceAlertsTabControl per device instance held by the parameter manager,
 * each hosted on its own tab page, during OnInit. Each tab's title follows that instance's
 * DeviceDetection property. The refresh, acknowledge-all and clear-all buttons first disable all
 * three shared buttons and then call the matching method on every tab control in order. They are
 * enabled again only by a tab's ButtonsEnabledChanged event or by the DTM state changing to
 * Online. Kernel, online-manager, device-instance and tab events are all marshalled through
 * mGuiManagerNew's dispatcher, so Init(IGUI) has to be called before any of them fire.
 * OnPrepareToRelease removes the subscriptions made in OnInit, and Dispose removes the button
 * click handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DRASATOR.GUILib;
using Ixmetia.Common;
using DRASATOR.DeviceControlsLib.Dtm3Gui;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using Ixmetia.ProtocolContract;
using Ixmetia.DTMKit;
using DRASATOR.DeviceDescription;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.FDT;
using Ixmetia.GUILib;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib;

namespace DRASATOR.LevelControlLib.OCX
{
    /// <summary>
    /// Panel with one tab per device instance, each listing that unit's alarms. The refresh,
    /// acknowledge-all and clear-all buttons act on every tab at once and are enabled only while
    /// the DTM is online or when a tab reports that they may be enabled again.
    /// </summary>
    public class DeviceAlertsControl : DTMPO, IGUIView
    {
        private Ixmetia.DTMKit.Engine.IKernel mIKernel;
        private Kernel mKernel;
        private IParameterManager mParameterManager;
        private IOnlineManager mOnlineManager;

        /// <summary>
        /// Holds the tab controls in creation order. It drives every fan-out action and the
        /// detaching of ButtonsEnabledChanged in OnPrepareToRelease.
        /// </summary>
        private readonly List<DeviceInstanceAlertsTabControl> mDeviceInstanceAlertsTabControls;
        private readonly ILocalizationManager mLocalization;
        /// <summary>
        /// Maps each DeviceInstance key to the TabPage that shows it, so the page's title can be
        /// updated when DeviceDetection changes.
        /// </summary>
        private Dictionary<DeviceInstance, TabPage> mTabPageToDeviceInstanceDictionary;
        private IDtmGuiManagerNew mGuiManagerNew;
        private ResourceManagerSetter resourceManagerSetter1;
        private Button mCloseButton;
        private Button mUploadDataButton;
        private Button mAcknowledgeAllAlertsButton;
        private Button mClearAllAlertsButton;
        private Panel panel1;
        private ImageList mImageList;
        private IContainer components;
        private TabControl mDeviceInstancesTabControl;

        /// <summary>
        /// Unlike a missing manager, which is not replaced by a default, a null localization
        /// throws. The shared buttons start disabled.
        /// </summary>
        public DeviceAlertsControl(ILocalizationManager localization)
        {
            mLocalization = localization ?? throw new ArgumentNullException("localization");

            InitializeComponent();
            Font = KSBUIStyles.BodyFont;


            mDeviceInstanceAlertsTabControls = new List<DeviceInstanceAlertsTabControl>();
            mTabPageToDeviceInstanceDictionary = new Dictionary<DeviceInstance, TabPage>();

            SetButtonsEnabled( false );
        }


        /// <summary>
        /// The parameterless constructor exists for the designer and throws outside design mode. It
        /// skips the list, dictionary and button setup done by the public constructor.
        /// </summary>
        private DeviceAlertsControl()
        {
            if ( !DesignMode )
            {
                throw new InvalidOperationException( "Only for design mode." );
            }

            InitializeComponent();
        }


        protected override void OnInit( int functionId )
        {
            // An embedded host gets no close button.
            if ( IsEmbeddedControl )
            {
                mCloseButton.Visible = false;

                // If the form opens while the DTM is not online, the buttons start disabled.
                if ( DTM.Kernel.State != DTMState.Online )
                {
                    SetButtonsEnabled( false );
                }
            }

            base.OnInit( functionId );

            // When the kernel is not the concrete Kernel type, no tabs are built and no events are
            // subscribed.
            mKernel = DTM.Kernel as Kernel;
            if ( mKernel != null )
            {
                mIKernel = mKernel;
                mIKernel.DTMStateChanged += DTMStateChangedEventHandler;

                ParametersNew par = mKernel.Configuration.Parameters as ParametersNew;
                mParameterManager = par.ParameterManager;
                mOnlineManager = par.OnlineManager;

                mOnlineManager.UploadFinished += OnlineManagerUploadFinishedEventHandler;

                // Each instance gets a tab control that shares mImageList and a page titled with
                // DeviceDetection. Dictionary.Add throws if the same instance appears twice in
                // DeviceInstances.
                foreach ( var deviceInstance in mParameterManager.DeviceInstances )
                {
                    var deviceInstancesAlertsControl = new DeviceInstanceAlertsTabControl( deviceInstance, mIKernel, mOnlineManager, mParameterManager, DTM as IHighLevelCommandFactory, mImageList )
                    {
                        Dock = DockStyle.Fill
                    };

                    var tabPage = new TabPage( deviceInstance.DeviceDetection );
                    mDeviceInstancesTabControl.TabPages.Add( tabPage );
                    mTabPageToDeviceInstanceDictionary.Add( deviceInstance, tabPage );
                    tabPage.Controls.Add( deviceInstancesAlertsControl );
                    mDeviceInstanceAlertsTabControls.Add( deviceInstancesAlertsControl );
                    deviceInstancesAlertsControl.ButtonsEnabledChanged += DeviceInstanceAlertsTabControlButtonsEnabledChangedEventHandler;
                    // Each tab loads its alarms as soon as it is created, before the DTM state or
                    // any upload event is seen.
                    deviceInstancesAlertsControl.RefreshErrors();
                    deviceInstance.PropertyChanged += DeviceInstancePropertyChangedEventHandler;
                }
            }
        }


        /// <summary>
        /// Detaching walks the current DeviceInstances of the parameter manager and the stored
        /// tab-control list, mirroring the subscriptions made in OnInit.
        /// </summary>
        protected override void OnPrepareToRelease()
        {
            mIKernel.DTMStateChanged -= DTMStateChangedEventHandler;

            mOnlineManager.UploadFinished -= OnlineManagerUploadFinishedEventHandler;
            foreach (var deviceInstancesAlertsControl in mDeviceInstanceAlertsTabControls)
            {
                deviceInstancesAlertsControl.ButtonsEnabledChanged -= DeviceInstanceAlertsTabControlButtonsEnabledChangedEventHandler;
            }

            foreach ( DeviceInstance deviceInstance in mParameterManager.DeviceInstances )
            {
                deviceInstance.PropertyChanged -= DeviceInstancePropertyChangedEventHandler;
            }

            base.OnPrepareToRelease();
        }

        public override void PrepareToReleaseDTM2()
        {
            this.OnPrepareToRelease();
        }


        /// <summary>
        /// Stores the GUI manager whose dispatcher every event handler relies on, then fills the
        /// shared image list.
        /// </summary>
        public void Init( IGUI iGui )
        {
            mGuiManagerNew = iGui as IDtmGuiManagerNew;
            AddListViewImages();
        }


        /// <summary>
        /// Adds the icons in a fixed order: medium error, caution, error applied. Any icon that
        /// fails to load is skipped, so the icons after it move to lower indexes; for example, if
        /// caution is missing, error applied lands at index 1 instead of 2.
        /// </summary>
        private void AddListViewImages()
        {
            string imageIdentifier = Ixmetia.DTMKit.Config.DefaultImageResource + "{0}.ico";
            Image mediumErrorImage = mLocalization.GetResImage( string.Format( imageIdentifier, Ixmetia.DTMKit.Localisation.FDTStateIcon.MediumError ) );
            Image cautionImage = mLocalization.GetResImage( string.Format( imageIdentifier, Ixmetia.DTMKit.Localisation.FDTStateIcon.Caution ) );
            Image errorAppliedImageImage = mLocalization.GetResImage( string.Format( imageIdentifier, Ixmetia.DTMKit.Localisation.FDTStateIcon.ErrorApplied ) );

            if ( mediumErrorImage != null )
            {
                mImageList.Images.Add( mediumErrorImage );
            }

            if ( cautionImage != null )
            {
                mImageList.Images.Add( cautionImage );
            }

            if ( errorAppliedImageImage != null )
            {
                mImageList.Images.Add( errorAppliedImageImage );
            }
        }


        /// <summary>
        /// The close button is deliberately left out and stays usable whatever the online state.
        /// </summary>
        private void SetButtonsEnabled( bool areEnabled )
        {
            mUploadDataButton.Enabled = areEnabled;
            mAcknowledgeAllAlertsButton.Enabled = areEnabled;
            mClearAllAlertsButton.Enabled = areEnabled;
        }


        private void RefreshDeviceInstancesAlerts()
        {
            foreach ( var deviceInstanceAlertsTabControl in mDeviceInstanceAlertsTabControls )
            {
                deviceInstanceAlertsTabControl.RefreshErrors();
            }
        }


        private void AcknowledgeAllAlertsFromAllDevices()
        {
            foreach ( DeviceInstanceAlertsTabControl deviceInstanceAlertsTabControl in mDeviceInstanceAlertsTabControls )
            {
                deviceInstanceAlertsTabControl.AcknowledgeAllFailures();
            }
        }


        private void ClearAllAlertsFromAllDevices()
        {
            foreach ( DeviceInstanceAlertsTabControl deviceInstanceAlertsTabControl in mDeviceInstanceAlertsTabControls )
            {
                deviceInstanceAlertsTabControl.ClearHistory();
            }
        }


        /// <summary>
        /// Instances without a tab are ignored, so property changes from unknown instances do
        /// nothing.
        /// </summary>
        private void UpdateText( DeviceInstance deviceInstance )
        {
            if ( mTabPageToDeviceInstanceDictionary.ContainsKey( deviceInstance ) )
            {
                mTabPageToDeviceInstanceDictionary[ deviceInstance ].Text = deviceInstance.DeviceDetection;
            }
        }


        /// <summary>
        /// Only the button click handlers are removed here; the kernel, online-manager and instance
        /// subscriptions are undone in OnPrepareToRelease.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                UnregisterButtonEventHandlers();
            }


            base.Dispose( disposing );
        }


        private void UnregisterButtonEventHandlers()
        {
            mUploadDataButton.Click -= UploadDataButtonClickEventHandler;
            mAcknowledgeAllAlertsButton.Click -= AcknowledgeAllAlertsButtonClickEventHandler;
            mClearAllAlertsButton.Click -= ClearAllAlertsButtonClickEventHandler;
            mCloseButton.Click -= CloseButtonClickEventHandler;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceAlertsControl));
            this.mDeviceInstancesTabControl = new System.Windows.Forms.TabControl();
            this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
            this.mUploadDataButton = new System.Windows.Forms.Button();
            this.mAcknowledgeAllAlertsButton = new System.Windows.Forms.Button();
            this.mClearAllAlertsButton = new System.Windows.Forms.Button();
            this.mCloseButton = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.mImageList = new System.Windows.Forms.ImageList(this.components);
            resources = new LocalizationManagerResourceManager(this.mLocalization, typeof(DeviceAlertsControl));
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mDeviceInstancesTabControl
            // 
            resources.ApplyResources(this.mDeviceInstancesTabControl, "mDeviceInstancesTabControl");
            this.mDeviceInstancesTabControl.Name = "mDeviceInstancesTabControl";
            this.mDeviceInstancesTabControl.SelectedIndex = 0;
            // 
            // mUploadDataButton
            // 
            resources.ApplyResources(this.mUploadDataButton, "mUploadDataButton");
            this.mUploadDataButton.Name = "mUploadDataButton";
            this.mUploadDataButton.UseVisualStyleBackColor = true;
            this.mUploadDataButton.Click += new System.EventHandler(this.UploadDataButtonClickEventHandler);
            // 
            // mAcknowledgeAllAlertsButton
            // 
            resources.ApplyResources(this.mAcknowledgeAllAlertsButton, "mAcknowledgeAllAlertsButton");
            this.mAcknowledgeAllAlertsButton.Name = "mAcknowledgeAllAlertsButton";
            this.mAcknowledgeAllAlertsButton.UseVisualStyleBackColor = true;
            this.mAcknowledgeAllAlertsButton.Click += new System.EventHandler(this.AcknowledgeAllAlertsButtonClickEventHandler);
            // 
            // mClearAllAlertsButton
            // 
            resources.ApplyResources(this.mClearAllAlertsButton, "mClearAllAlertsButton");
            this.mClearAllAlertsButton.Name = "mClearAllAlertsButton";
            this.mClearAllAlertsButton.UseVisualStyleBackColor = true;
            this.mClearAllAlertsButton.Click += new System.EventHandler(this.ClearAllAlertsButtonClickEventHandler);
            // 
            // mCloseButton
            // 
            resources.ApplyResources(this.mCloseButton, "mCloseButton");
            this.mCloseButton.Name = "mCloseButton";
            this.mCloseButton.UseVisualStyleBackColor = true;
            this.mCloseButton.Click += new System.EventHandler(this.CloseButtonClickEventHandler);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.mCloseButton);
            this.panel1.Controls.Add(this.mClearAllAlertsButton);
            this.panel1.Controls.Add(this.mAcknowledgeAllAlertsButton);
            this.panel1.Controls.Add(this.mUploadDataButton);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // mImageList
            // 
            this.mImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            resources.ApplyResources(this.mImageList, "mImageList");
            this.mImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // DeviceAlertsControl
            // 
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.mDeviceInstancesTabControl);
            resources.ApplyResources(this, "$this");
            this.Name = "DeviceAlertsControl";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        private void DeviceInstancePropertyChangedEventHandler( object sender, PropertyChangedEventArgs e )
        {
            // If the event arrives off the GUI thread, the dispatcher re-invokes this handler on
            // it and this call returns. The same pattern guards the other event handlers below.
            if ( mGuiManagerNew.Dispatcher.InvokeIfRequired<object, PropertyChangedEventArgs>(
                   DeviceInstancePropertyChangedEventHandler, sender, e ) )
            {
                return;
            }

            // The direct cast throws when the sender is not a DeviceInstance; the null check
            // covers only a null sender.
            DeviceInstance deviceInstance = (DeviceInstance)sender;
            if ( deviceInstance == null )
            {
                return;
            }


            // Only a DeviceDetection change matters, because it is the tab title.
            if ( e.PropertyName == "DeviceDetection" )
            {
                UpdateText( deviceInstance );
            }
        }


        /// <summary>
        /// Every tab drives the same three shared buttons, so whichever tab raised the event last
        /// decides their state for all tabs.
        /// </summary>
        private void DeviceInstanceAlertsTabControlButtonsEnabledChangedEventHandler( object sender, ButtonsEnabledEventArgs e )
        {
            if ( mGuiManagerNew.Dispatcher.InvokeIfRequired<object, ButtonsEnabledEventArgs>(
                   DeviceInstanceAlertsTabControlButtonsEnabledChangedEventHandler, sender, e ) )
            {
                return;
            }

            SetButtonsEnabled( e.AreEnabled );
        }


        private void OnlineManagerUploadFinishedEventHandler( object sender, UploadFinishedEventArgs e )
        {
            if ( mGuiManagerNew.Dispatcher.InvokeIfRequired<object, UploadFinishedEventArgs>(
                   OnlineManagerUploadFinishedEventHandler, sender, e ) )
            {
                return;
            }

            // Only uploads of the Reload type refresh the alarm lists; other upload types are
            // ignored.
            if ( e.UploadCommand.UploadType == UploadType.Reload )
            {
                RefreshDeviceInstancesAlerts();
            }
        }


        private void DTMStateChangedEventHandler( DTMState newState )
        {
            if ( mGuiManagerNew.Dispatcher.InvokeIfRequired<DTMState>(
                   DTMStateChangedEventHandler, newState ) )
            {
                return;
            }

            // The buttons are enabled only in the Online state and disabled in every other state.
            var areEnabled = newState == DTMState.Online;
            SetButtonsEnabled( areEnabled );
        }


        private void UploadDataButtonClickEventHandler( object sender, EventArgs e )
        {
            // The buttons are disabled before the refresh so they cannot be clicked again while it
            // runs. They come back only through a tab event or a change to Online.
            SetButtonsEnabled( false );
            RefreshDeviceInstancesAlerts();
        }


        private void CloseButtonClickEventHandler( object sender, EventArgs e )
        {
            // Finishes the kernel's progress before asking the host to close.
            mKernel.Progress.Done();
            CloseRequest();
        }


        private void AcknowledgeAllAlertsButtonClickEventHandler( object sender, EventArgs e )
        {
            // The same disable-then-fan-out order applies: every tab acknowledges all of its
            // failures.
            SetButtonsEnabled( false );
            AcknowledgeAllAlertsFromAllDevices();
        }


        private void ClearAllAlertsButtonClickEventHandler( object sender, EventArgs e )
        {
            // Every tab clears its history; the buttons stay disabled until a tab or a state
            // change enables them.
            SetButtonsEnabled( false );
            ClearAllAlertsFromAllDevices();
        }
    }
}
