namespace DRASATOR.DeviceControlsLib.Dtm3Gui
{
    using System.Windows.Forms;
    using Ixmetia.Common.Dispatching;
    using Ixmetia.GUIFactory;
    using System;
    using Ixmetia.Common.Localization;
    using Ixmetia.DTMKit;
    using Ixmetia.DTMKit.DeviceDescription;
    using Ixmetia.GUILib.Menu;
    using DRASATOR.DTMLib;
    using DRASATOR.DTMLib.Controls.BasicControls;
    using DRASATOR.DTMLib.Engine;
    using DRASATOR.GUILib;
    using DTMBO = DRASATOR.DTMLib.DTMBO;
    using DRASATOR.BusinessModel;

    /// <summary>
    /// Main entry point for loading DRASATOR controls in contrast to Dtm2.
    /// By default this user control is loaded into DTM.
    /// </summary>
    public class Dtm3Gui : DTMPO, IDispatcher
    {
        /// <summary>
        /// The configuration used for building the dtm3.
        /// </summary>
        protected GuiConfig Config { get; private set; }

        /// <summary>
        /// Created in OnInit. OnDialogClosing and OnPrepareToRelease dereference it, so they rely
        /// on OnInit having got at least this far.
        /// </summary>
        private GuiManagerNew mGuiManager;

        /// <summary>
        /// The body panel.
        /// </summary>
        private Panel mPanelBody;

        /// <summary>
        /// The bottom panel, containing the status bar.
        /// </summary>
        private Panel mPanelBottom;

        /// <summary>
        /// Business object calling the dtm.
        /// </summary>
        private DTMBO mBO;

        /// <summary>
        /// The status bar.
        /// </summary>
        private KSBDTM2StatusBar mDtm2StatusBar;

        /// <summary>
        /// The status bar panel.
        /// </summary>
        private Panel mPanelStatusBar;

        /// <summary>
        /// Views Container. Basic container containing the view tabs.
        /// </summary>
        private DRASATOR.DeviceControlsLib.Dtm3Gui.Views.ViewsContainer mViewsContainer;

        /// <summary>
        /// The menu manager.
        /// </summary>
        private MenuManager<Ixmetia.GUILib.IGUI> mMenuManger;

        /// <summary>
        /// Menu builder for creating Menu and Toolbar
        /// </summary>
        private MenuBuilder<Ixmetia.GUILib.IGUI> mMenuBuilder;

        /// <summary>
        /// Initializes a new instance of the <see cref="Dtm3Gui"/> class.
        /// </summary>
        /// <param name="guiConfig">The gui config.</param>
        protected Dtm3Gui(GuiConfig guiConfig)
        {
            // Config is set before InitializeComponent, and OnInit reads it later. The protected
            // constructor passes a fresh default GuiConfig.
            Config = guiConfig;
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Dtm3Gui"/> class.
        /// </summary>
        protected Dtm3Gui() : this(new GuiConfig())
        {
        }

        /// <summary>
        /// Used to initialize the respective DTM2.
        /// The GUI elements should be created in this function.
        /// </summary>
        /// <param name="functionId">The function id.</param>
        protected override void OnInit(int functionId) 
        {
            // Any failure while building the GUI is reported through the kernel with a localized
            // message instead of being thrown. Fields assigned after the failing step stay null.
            try
            { 
                SuspendLayout();

                mBO = (DTMBO)DTM;
                Localization = mBO.Kernel.Localization;  // on OnInit the id of DTM2 is not set, thus we can not call GetLocalizationForCurrentDtm()

                mGuiManager = new GuiManagerNew();
                // The menu manager, the menu builder and both child controls all read state that
                // Init prepares, such as DtmGuiDescription, Dtm2DataSet and Bo. Init must
                // therefore run first.
                mGuiManager.Init(mBO, this, Config);

                mMenuManger = new MenuManager<Ixmetia.GUILib.IGUI>(mGuiManager);
                mMenuBuilder = new MenuBuilder<Ixmetia.GUILib.IGUI>(mGuiManager, Config.Installpath);

                var factory = new GUIFactory(mBO.Kernel.Localization, Controls);
                // The factory places the menu and toolbar into this control's Controls. The
                // manager is handed to mGuiManager only after the menu is built.
                mMenuBuilder.Build(factory, mMenuManger, mGuiManager.DtmGuiDescription.MenuDescription);

                mGuiManager.SetMenuManager(mMenuManger);

                // This needs mPanelBody from InitializeComponent and the data set from
                // mGuiManager. The as-cast yields null if the factory returns another type.
                mViewsContainer = CreateNewControl(CreateViewsContainer) as Views.ViewsContainer;
                mGuiManager.ViewsContainer = mViewsContainer;

                // This needs mPanelBottom and mBO. It uses Localization set above.
                mDtm2StatusBar = CreateNewControl(CreateStatusBar) as KSBDTM2StatusBar;

                // AutoFire any Menue's ?
                mMenuManger.ExecuteDefaultCommands();

                // Layout is resumed before InitFinalize, so finalization sees the completed,
                // laid-out control tree.
                ResumeLayout(true);

                mGuiManager.InitFinalize();
            }
            catch (Exception ex)
            {
                // Placeholder {0} in the resource text receives ex.Message.
                string message = string.Format(Localization.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "Dtm3Gui_OnInit_Unknown_error_occurred_while_initializing_DTM2_GUI__Details___0_"), ex.Message);
                DTM.Kernel.OnError(message, ex);
            }
        }

        /// <summary>
        /// Raises the dialog closing event.
        /// </summary>
        /// <returns> Returns true if the dialog closing is allowed otherwise false.</returns> 
        protected override bool OnDialogClosing()
        {
            // Closing is allowed without a prompt when the global edit data set has no unsaved
            // parameters. Otherwise the user's answer decides.
            bool closingAllowed = true;

            if (mGuiManager.DataSetManager.DTM2GlobalEditDataSet.ExistUnsavedParameters())
            {
                closingAllowed = UserInteractions.ShouldChangesBeDiscarded(mBO.Kernel, mGuiManager.DataSetManager.DTM2GlobalEditDataSet);
            }

            return closingAllowed;
        }

        /// <summary>
        /// Used to prepare releasing the DTM2.
        /// The GUI elements should be destroyed in this function and all other resources allocated must be released as well.
        /// </summary>
        protected override void OnPrepareToRelease()
        {
            // disable the dtm specific menu
            mMenuManger.PrepareToRelease();
            // The menu is released before the GUI manager, which the menu manager was built on.
            mGuiManager.PrepareToRelease();
        }

        /// <summary>
        /// This function is called whenever a mouse click event occurs inside or outside the hosted device GUI.
        /// </summary>
        /// <param name="inside">If true, the click event occurred inside the device GUI;false otherwise.</param>
        protected override void OnMouseClickMessage(bool inside)
        {
            // A click inside the device GUI closes the kernel's menus. A click outside closes this
            // control's own menu.
            if (inside)
            {
                mBO.Kernel.CloseQuaneVelMenus();
            }
            else
            {
                CloseDtmMenu();
            }
        }

        /// <summary>
        /// Creates A new collectibel controls. Each control should be created with this function.
        /// </summary>
        /// <param name="createSpecificControlMethod">The create specific control method.</param>
        /// <returns>A new control</returns>
        private IDtm2Component CreateNewControl(Func<IDtm2Component> createSpecificControlMethod)
        {
            // Every control made here is added to Childs as well as returned. Callers cast the
            // returned value themselves.
            IDtm2Component result = createSpecificControlMethod();
            Childs.Add(result);

            return result;
        }

        /// <summary>
        /// Creates the status bar.
        /// </summary>
        /// <returns>The instance of the status bar.</returns>
        private IDtm2Component CreateStatusBar()
        {
            // The bar fills its own panel. The height of that panel is taken from the bar below.
            var statusBar = new KSBDTM2StatusBar(Localization)
            {
                Dock = DockStyle.Fill,
                Visible = true,
                Font = KSBUIStyles.BodyFont
            };

            ((IDtm2Component)statusBar).InitDtm2(mGuiManager.Dtm2DataSet, mBO);

            // The panel is as wide as this control when it is created and as tall as the status
            // bar. It is docked to the bottom inside mPanelBottom.
            mPanelStatusBar = new Panel()
            {
                Dock = DockStyle.Bottom,
                BorderStyle = BorderStyle.None,
                Size = new System.Drawing.Size(Width, statusBar.Height)
            };

            mPanelStatusBar.Controls.Add(statusBar);
            mPanelBottom.Controls.Add(mPanelStatusBar);

            return statusBar;
        }

        /// <summary>
        /// Creates the views container.
        /// </summary>
        /// <returns>The view container</returns>
        private IDtm2Component CreateViewsContainer()
        {
            Views.ViewsContainer result = new Views.ViewsContainer(mGuiManager);
            result.InitDtm2(mGuiManager.Dtm2DataSet, mGuiManager.Bo);
            result.Dock = DockStyle.Fill;
            mPanelBody.Controls.Add(result);

            return result;
        }

        /// <summary>
        /// Initializes the panels of the control.
        /// </summary>
        private void InitializeComponent()
        {
            mPanelBody = new Panel();
            mPanelBottom = new Panel();
            SuspendLayout();
            // 
            // mPanelBody
            // 
            mPanelBody.Dock = DockStyle.Fill;
            mPanelBody.Location = new System.Drawing.Point(0, 0);
            mPanelBody.Name = "mPanelBody";
            mPanelBody.Size = new System.Drawing.Size(493, 220);
            mPanelBody.TabIndex = 1;
            // 
            // mPanelBottom
            // 
            mPanelBottom.Dock = DockStyle.Bottom;
            mPanelBottom.Location = new System.Drawing.Point(0, 220);
            mPanelBottom.Name = "mPanelBottom";
            mPanelBottom.Size = new System.Drawing.Size(493, 22);
            mPanelBottom.TabIndex = 2;
            // 
            // Dtm3Gui
            // 
            Controls.Add(mPanelBody);
            Controls.Add(mPanelBottom);
            Name = "Dtm3Gui";
            Size = new System.Drawing.Size(493, 242);
            ResumeLayout(false);

        }

        /// <summary>
        /// Returns true when the delegate was marshalled to the UI thread; Invoke blocks until it
        /// has run. False means the caller is already on the UI thread and must run the work
        /// itself.
        /// </summary>
        public bool InvokeIfRequired(Action delegateHandler)
        {
            if (InvokeRequired)
            {
                this.Invoke(delegateHandler);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The parameters array is passed to Invoke as is; its length and types must match the
        /// delegate's arguments.
        /// </summary>
        public bool InvokeIfRequired<T>(Action<T> delegateHandler, object[] parameters)
        {
            if (InvokeRequired)
            {
                this.Invoke(delegateHandler, parameters);
                return true;
            }

            return false;
        }

        public bool InvokeIfRequired<T1, T2>(Action<T1, T2> delegateHandler, object[] parameters)
        {
            if (InvokeRequired)
            {
                this.Invoke(delegateHandler, parameters);
                return true;
            }

            return false;
        }

        /// <summary>
        /// BeginInvoke posts the delegate and returns at once. A true result does not mean the
        /// delegate has run yet.
        /// </summary>
        public bool BeginInvokeIfRequired<T>(Action<T> delegateHandler, object[] parameters)
        {
            if (InvokeRequired)
            {
                this.BeginInvoke(delegateHandler, parameters);
                return true;
            }

            return false;
        }

        public bool BeginInvokeIfRequired<T1, T2>(Action<T1, T2> delegateHandler, object[] parameters)
        {
            if (InvokeRequired)
            {
                this.BeginInvoke(delegateHandler, parameters);
                return true;
            }

            return false;
        }

        public bool BeginInvokeIfRequired(Action delegateHandler)
        {
            if (InvokeRequired)
            {
                this.BeginInvoke(delegateHandler);
                return true;
            }

            return false;
        }
    }
}
