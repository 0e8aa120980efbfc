/*
 * Renders a device front panel with a display area and a set of key panels, and turns clicks and
 * arrow keys into navigation of a State object plus key codes for the device. The constructors
 * only build the panels and hook their events. OnInit must run before any input, because it
 * creates the Parser, the State and the display configuration that every handler uses. A click
 * first passes a key code to the overridable OnKey, but only while the State reports online, and
 * then moves the State locally. Whenever the State reports a change, the display panel is
 * invalidated and its Paint event hands drawing to Display.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DRASATOR.IDTMLib;
using Ixmetia.DTMKit;

namespace DRASATOR.DTMLib.OCX.HMI
{
    /// <summary>
    /// Special panel to avoid flickering when the HMIControl is updated
    /// </summary>
    public class DisplayPanel : Panel
    {
        private const int WM_PAINT = 0x0f;
        private const int WM_PRINT = 0x0317;
    
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// A WM_PRINT message is not passed to the base handler; instead the same window is sent a
        /// WM_PAINT carrying the original wParam and lParam.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if(m.Msg == WM_PRINT)
            {
                SendMessage(m.HWnd, WM_PAINT,  m.WParam,  m.LParam);
            }
            else
            {
                base.WndProc(ref m);
            }
        }
    }

    public class HMIControl : DTMPO, IKSBParameterView
    {
        public System.Windows.Forms.Panel panelGroup;
        private DisplayPanel panelDisplay;
        private System.Windows.Forms.Panel panelOperation;
        private System.Windows.Forms.Panel panelDiagnosis;
        private System.Windows.Forms.Panel panelSettings;
        private System.Windows.Forms.Panel panelInfo;
        private System.Windows.Forms.Panel panelUp;
        private System.Windows.Forms.Panel panelEsc;
        private System.Windows.Forms.Panel panelOk;
        private System.Windows.Forms.Panel panelHelp;
        private System.Windows.Forms.Panel panelDown;
        private System.Windows.Forms.Panel panelMan;
        private System.Windows.Forms.Panel panelOff;
        private System.Windows.Forms.Panel panelAuto;
        private System.Windows.Forms.Panel panelFunc;

        private Display mDisplay;
        private State mState;
        /// <summary>
        /// Passed to the Parser in OnInit; stays -1 when the parameterless constructor is used.
        /// </summary>
        private int mDeviceContainerID = -1;

        public HMIControl()
        {
            HMIControlInit();
        }

        public HMIControl(int deviceContainerID)
        {
            mDeviceContainerID = deviceContainerID;
            HMIControlInit();
        }

        /// <summary>
        /// Order matters: InitializeComponent creates the panels that addHandler subscribes to and
        /// that Display wraps. mState stays null until OnInit, so any click, key or SelectGroup
        /// before then dereferences null.
        /// </summary>
        private void HMIControlInit()
        {
            InitializeComponent();
            addHandler();

            // UpdateStyles is needed for the changed style bit to take effect on the already
            // created control.
            SetStyle(ControlStyles.DoubleBuffer, true);
            UpdateStyles();
            mDisplay = new Display(panelDisplay);
            mState = null;
        }

        /// <summary>
        /// Get the display configuration from the inherited class. For example you can define which key is <see cref="panelEsc"/>
        /// </summary>
        protected virtual DisplayConfiguration ConfigureDisplay()
        {
            return new DisplayConfiguration();
        }

        /// <summary>
        /// An existing BackgroundImage is kept; otherwise the image stored under
        /// "$this.BackgroundImage" in this class's resources is loaded. The Parser returns the
        /// caption through its out parameter, and the State needs that caption. The State must
        /// exist before Display.Init receives it together with the derived class's configuration.
        /// </summary>
        protected override void OnInit(int functionId)
        {
            if (BackgroundImage == null)
            {
                System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(HMIControl));
                System.Drawing.Image image = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
                this.BackgroundImage = image;
            }

            string caption;
            Parser parser = new Parser(this, DTM, functionId, out caption, mDeviceContainerID);
            mState = new State(mDisplay, parser, caption, DTM);
            DisplayConfiguration config = ConfigureDisplay();
            mDisplay.Init(mState, config);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // mState is null if OnInit never ran, so Destroy is only called on a state that
                // was created.
                if (mState != null)
                {
                    mState.Destroy();
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void SetTabIndex(Control control, int index)
        {
            control.TabIndex = index;
        }

        #region Component Designer generated code
        /// <summary>
        /// Lays out a 601x825 control. panelGroup fills it and holds the display at (188,124),
        /// sized 224x152, plus thirteen key panels at fixed pixel positions. The key panels get
        /// only bounds and tab order here; their handlers are attached in addHandler.
        /// </summary>
        private void InitializeComponent()
        {

            this.panelGroup = new System.Windows.Forms.Panel();
            this.panelDisplay = new DRASATOR.DTMLib.OCX.HMI.DisplayPanel();
            this.panelOperation = new System.Windows.Forms.Panel();
            this.panelDiagnosis = new System.Windows.Forms.Panel();
            this.panelSettings = new System.Windows.Forms.Panel();
            this.panelInfo = new System.Windows.Forms.Panel();
            this.panelUp = new System.Windows.Forms.Panel();
            this.panelEsc = new System.Windows.Forms.Panel();
            this.panelOk = new System.Windows.Forms.Panel();
            this.panelHelp = new System.Windows.Forms.Panel();
            this.panelDown = new System.Windows.Forms.Panel();
            this.panelMan = new System.Windows.Forms.Panel();
            this.panelOff = new System.Windows.Forms.Panel();
            this.panelAuto = new System.Windows.Forms.Panel();
            this.panelFunc = new System.Windows.Forms.Panel();
            this.panelGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelGroup
            // 
            this.panelGroup.BackColor = System.Drawing.Color.Transparent;
            this.panelGroup.Controls.Add(this.panelDisplay);
            this.panelGroup.Controls.Add(this.panelOperation);
            this.panelGroup.Controls.Add(this.panelDiagnosis);
            this.panelGroup.Controls.Add(this.panelSettings);
            this.panelGroup.Controls.Add(this.panelInfo);
            this.panelGroup.Controls.Add(this.panelUp);
            this.panelGroup.Controls.Add(this.panelEsc);
            this.panelGroup.Controls.Add(this.panelOk);
            this.panelGroup.Controls.Add(this.panelHelp);
            this.panelGroup.Controls.Add(this.panelDown);
            this.panelGroup.Controls.Add(this.panelMan);
            this.panelGroup.Controls.Add(this.panelOff);
            this.panelGroup.Controls.Add(this.panelAuto);
            this.panelGroup.Controls.Add(this.panelFunc);
            this.panelGroup.Location = new System.Drawing.Point(0, 0);
            this.panelGroup.Name = "panelGroup";
            this.panelGroup.Size = new System.Drawing.Size(601, 825);
            this.panelGroup.TabIndex = 0;
            // 
            // panelDisplay
            // 
            this.panelDisplay.Location = new System.Drawing.Point(0 + 188, 0 + 124);
            this.panelDisplay.Name = "panelDisplay";
            this.panelDisplay.Size = new System.Drawing.Size(224, 152);
            this.panelDisplay.TabIndex = 1;
            // 
            // panelOperation
            // 
            this.panelOperation.Location = new System.Drawing.Point(0 + 166, 0 + 297);
            this.panelOperation.Name = "panelOperation";
            this.panelOperation.Size = new System.Drawing.Size(66, 52);
            this.panelOperation.TabIndex = 25;
            // 
            // panelDiagnosis
            // 
            this.panelDiagnosis.Location = new System.Drawing.Point(0 + 233, 0 + 297);
            this.panelDiagnosis.Name = "panelDiagnosis";
            this.panelDiagnosis.Size = new System.Drawing.Size(66, 52);
            this.panelDiagnosis.TabIndex = 26;
            // 
            // panelSettings
            // 
            this.panelSettings.Location = new System.Drawing.Point(0 + 300, 0 + 297);
            this.panelSettings.Name = "panelSettings";
            this.panelSettings.Size = new System.Drawing.Size(66, 52);
            this.panelSettings.TabIndex = 27;
            // 
            // panelInfo
            // 
            this.panelInfo.Location = new System.Drawing.Point(0 + 367, 0 + 297);
            this.panelInfo.Name = "panelInfo";
            this.panelInfo.Size = new System.Drawing.Size(66, 52);
            this.panelInfo.TabIndex = 28;
            // 
            // panelUp
            // 
            this.panelUp.BackColor = System.Drawing.Color.Transparent;
            this.panelUp.Location = new System.Drawing.Point(0 + 260, 0 + 380);
            this.panelUp.Name = "panelUp";
            this.panelUp.Size = new System.Drawing.Size(80, 58);
            this.panelUp.TabIndex = 19;
            // 
            // panelEsc
            // 
            this.panelEsc.Location = new System.Drawing.Point(0 + 200, 0 + 448);
            this.panelEsc.Name = "panelEsc";
            this.panelEsc.Size = new System.Drawing.Size(66, 52);
            this.panelEsc.TabIndex = 22;
            // 
            // panelOk
            // 
            this.panelOk.Location = new System.Drawing.Point(0 + 267, 0 + 448);
            this.panelOk.Name = "panelOk";
            this.panelOk.Size = new System.Drawing.Size(66, 52);
            this.panelOk.TabIndex = 21;
            // 
            // panelHelp
            // 
            this.panelHelp.Location = new System.Drawing.Point(0 + 334, 0 + 448);
            this.panelHelp.Name = "panelHelp";
            this.panelHelp.Size = new System.Drawing.Size(66, 52);
            this.panelHelp.TabIndex = 30;
            // 
            // panelDown
            // 
            this.panelDown.Location = new System.Drawing.Point(0 + 260, 0 + 512);
            this.panelDown.Name = "panelDown";
            this.panelDown.Size = new System.Drawing.Size(80, 58);
            this.panelDown.TabIndex = 23;
            // 
            // panelMan
            // 
            this.panelMan.Location = new System.Drawing.Point(0 + 166, 0 + 600);
            this.panelMan.Name = "panelMan";
            this.panelMan.Size = new System.Drawing.Size(66, 52);
            this.panelMan.TabIndex = 24;
            // 
            // panelOff
            // 
            this.panelOff.Location = new System.Drawing.Point(0 + 233, 0 + 600);
            this.panelOff.Name = "panelOff";
            this.panelOff.Size = new System.Drawing.Size(66, 52);
            this.panelOff.TabIndex = 20;
            // 
            // panelAuto
            // 
            this.panelAuto.Location = new System.Drawing.Point(0 + 300, 0 + 600);
            this.panelAuto.Name = "panelAuto";
            this.panelAuto.Size = new System.Drawing.Size(66, 52);
            this.panelAuto.TabIndex = 15;
            // 
            // panelFunc
            // 
            this.panelFunc.Location = new System.Drawing.Point(0 + 367, 0 + 600);
            this.panelFunc.Name = "panelFunc";
            this.panelFunc.Size = new System.Drawing.Size(66, 52);
            this.panelFunc.TabIndex = 14;
            // 
            // HMIControl
            // 
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.Dialog;
            this.BackColor = System.Drawing.Color.Gainsboro;
            this.Controls.Add(this.panelGroup);
            this.Name = "HMIControl";
            this.Size = new System.Drawing.Size(601, 825);
            this.panelGroup.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Subscribes each handler once per call. HMIControlInit calls it once; a further call
        /// would make every click or key run its handler twice.
        /// </summary>
        public void addHandler()
        {
            panelGroup.Enter += new System.EventHandler(this.panelGroup_Enter);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.keyUp);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.keyPress);
            panelDisplay.Paint += new System.Windows.Forms.PaintEventHandler(this.panelDisplay_Paint);
            panelOperation.Click += new System.EventHandler(this.panelOperation_Click);
            panelDiagnosis.Click += new System.EventHandler(this.panelDiagnosis_Click);
            panelSettings.Click += new System.EventHandler(this.panelSettings_Click);
            panelInfo.Click += new System.EventHandler(this.panelInfo_Click);
            panelUp.Click += new System.EventHandler(this.panelUp_Click);
            panelEsc.Click += new System.EventHandler(this.panelEsc_Click);
            panelOk.Click += new System.EventHandler(this.panelOk_Click);
            panelHelp.Click += new System.EventHandler(this.panelHelp_Click);
            panelDown.Click += new System.EventHandler(this.panelDown_Click);
            panelMan.Click += new System.EventHandler(this.panelMan_Click);
            panelOff.Click += new System.EventHandler(this.panelOff_Click);
            panelAuto.Click += new System.EventHandler(this.panelAuto_Click);
            panelFunc.Click += new System.EventHandler(this.panelFunc_Click);
        }

        /// <summary>
        /// Converts both client rectangles to screen coordinates and subtracts this control's
        /// origin, giving the display's bounds in this control's client space: (188,124) to
        /// (412,276) with the default layout.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            Rectangle displayRect = panelDisplay.RectangleToScreen(panelDisplay.ClientRectangle);
            Rectangle currRect = this.RectangleToScreen(this.ClientRectangle);
            displayRect.X -= currRect.X;
            displayRect.Y -= currRect.Y;

            // Only the clip rectangle's top-left corner is tested. A clip starting at (200,130)
            // lies inside, so the background is skipped and the display is not overdrawn. A clip
            // starting at (0,0) repaints the background even though it covers the display.
            Rectangle clipRect = e.ClipRectangle;
            if (clipRect.X >= displayRect.X && clipRect.X < (displayRect.X + displayRect.Width) &&
                clipRect.Y >= displayRect.Y && clipRect.Y < (displayRect.Y + displayRect.Height))
            {
                // do nothing
                return;
            }
            base.OnPaintBackground(e);
        }
        #endregion

        /// <summary>
        /// Invalidate in update leads here, and all drawing of the display area is delegated to
        /// Display.
        /// </summary>
        private void panelDisplay_Paint(object sender, PaintEventArgs e)
        {
            mDisplay.Paint(e.Graphics);

        }

        /// <summary>
        /// Keyboard navigation mirrors the Up, Down, Esc and Ok panels but moves only the State and
        /// never calls SendCommand, so no key code reaches OnKey. Each State call returns whether
        /// anything changed, and the display is redrawn only then.
        /// </summary>
        private void keyUp(object sender, KeyEventArgs e)
        {

            switch (e.KeyCode)
            {
                case Keys.Up:
                    if (mState.Previous())
                        update();
                    break;
                case Keys.Down:
                    if (mState.Next())
                        update();
                    break;
                case Keys.Escape:
                    if (mState.Escape())
                        update();
                    break;
                case Keys.Return:
                    if (mState.Enter())
                        update();
                    break;
                default:
                    break;
            }
        }

        private void keyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// The four group panels send their key code and then select a group: Operation 0,
        /// Diagnosis 1, Settings 2, Info 3.
        /// </summary>
        private void panelOperation_Click(object sender, EventArgs e)
        {
            SendCommand(HMIKeyCode.KeyOperational);
            SelectGroup(0);
        }

        private void panelDiagnosis_Click(object sender, EventArgs e)
        {
            SendCommand(HMIKeyCode.KeyDiagnostic);
            SelectGroup(1);
        }

        private void panelSettings_Click(object sender, EventArgs e)
        {
            SendCommand(HMIKeyCode.KeySettings);
            SelectGroup(2);
        }

        private void panelInfo_Click(object sender, EventArgs e)
        {
            SendCommand(HMIKeyCode.KeyInformation);
            SelectGroup(3);
        }

        /// <summary>
        /// Shared by the group panels and the IKSBParameterView entry; redraws only if the State
        /// reports that the index changed something.
        /// </summary>
        private void SelectGroup(int selectedGroupIndex)
        {
            if (mState.Select(selectedGroupIndex))
            {
                update();
            }
        }

        private void panelUp_Click(object sender, EventArgs e)
        {
            SendCommand(HMIKeyCode.KeyUp);
            if (mState.Previous())
                update();
        }

        private void panelEsc_Click(object sender, EventArgs e)
        {
            SendCommand(HMIKeyCode.KeyEsc);
            if (mState.Escape())
                update();
        }

        private void panelOk_Click(object sender, EventArgs e)
        {
            SendCommand(HMIKeyCode.KeyOk);
            if (mState.Enter())
                update();
        }

        /// <summary>
        /// Help, Man, Off, Auto and Func change no local State and redraw unconditionally after
        /// sending their key code.
        /// </summary>
        private void panelHelp_Click(object sender, EventArgs e)
        {
            SendCommand(HMIKeyCode.KeyHelp);
            update();
        }

        private void panelDown_Click(object sender, EventArgs e)
        {
            SendCommand(HMIKeyCode.KeyDown);
            if (mState.Next())
                update();

        }

        private void panelMan_Click(object sender, EventArgs e)
        {
            SendCommand(HMIKeyCode.KeyManual);
            update();
        }

        private void panelOff_Click(object sender, EventArgs e)
        {
            SendCommand(HMIKeyCode.KeyOff);
            update();

        }

        private void panelAuto_Click(object sender, EventArgs e)
        {
            SendCommand(HMIKeyCode.KeyAuto);
            update();

        }

        private void panelFunc_Click(object sender, EventArgs e)
        {
            SendCommand(HMIKeyCode.KeyFunction);
            update();

        }

        private void panelGroup_Enter(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Always returns true, and no caller reads the value. Invalidate only schedules a repaint
        /// of the display panel.
        /// </summary>
        private bool update()
        {
            panelDisplay.Invalidate();
            return true;
        }

        /// <summary>
        /// The key code is forwarded only while online. Callers still update the local State
        /// afterwards, so offline clicks navigate without reaching the device.
        /// </summary>
        private void SendCommand(HMIKeyCode key)
        {
            if (mState.IsOnline())
            {
                OnKey(key);
            }
        }

        /// <summary>
        /// Gets called when a key is pressed.
        /// </summary>
        protected virtual void OnKey(HMIKeyCode key)
        {
        }

        private void button1_Click(object sender, EventArgs e)
        {

        }

        #region IDTMPlugin1 Members

        /// <summary>
        /// Requires mState from OnInit. The isOnline value is not passed on; mState.update() is
        /// called whatever it is.
        /// </summary>
        public override void OnlineStateChanged(bool isOnline)
        {
            mState.update();
        }

        #endregion

        #region IKSBParameterView Members

        /// <summary>
        /// Only the group index is used, not the device container id. Any exception, including one
        /// from a null mState before OnInit, is swallowed, so the caller gets no error.
        /// </summary>
        void IKSBParameterView.SelectGroup(int selectedDeviceContainerId, int selectedGroupIndex)
        {
            try
            {
                SelectGroup(selectedGroupIndex);
            }
            catch (Exception)
            {
                return;
            }
        }

        #endregion
    }
}
