/*
 * Stacks a life view above a tabbed parameter view with a splitter between them, and lets the user
 * enlarge the parameter area. The constructor stores the life view and the file names and opens
 * the bitmap resources. InitDTM2 then creates the tabbed view from the dataset, parses its tab
 * file and builds the tabs, initialises the life view, and docks both views into their panels.
 * Bitmap loading errors go to the kernel's OnError instead of being thrown. The maximize and
 * minimize buttons switch the upper panel and the splitter between hidden and shown.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using DRASATOR.DeviceControlsLib.ParameterTabbedView;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Parameter;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using DTMBO = DRASATOR.DTMLib.DTMBO;

namespace DRASATOR.DeviceControlsLib.ApplicationView
{
	public class ApplicationView : UserControl, IDtm2Component
	{
		#region Private members
		
		/// <summary>
		/// The life view passed in is initialised by InitDTM2 with the same dataset and business
		/// object, then placed in the upper panel.
		/// </summary>
		private AbstractDTMLifeView mAbstractDTMLifeView;
		private ParameterTabbedView.ParameterTabbedView mParameterTabbedView;
		private TabsXmlLoader mTabsXmlLoader;
		private DTMBO mBO;
		private DRASATOR.DTMLib.Parameter.Manager mManager;
		private System.Windows.Forms.Panel panelApplicationView;
		private System.Windows.Forms.Panel panelTabbedView;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Button mButtonMaximize;
		private System.Windows.Forms.Button mButtonMinimize;
		private System.Windows.Forms.Panel panelLifeView;
		private ResourceManager mBitmapResourceManager;
		private System.ComponentModel.IContainer components;
		
		#endregion Private members
		
		#region Public members

		public AbstractDTMLifeView AbstractDTMLifeView
		{
			get { return mAbstractDTMLifeView;}
		}
		public ParameterTabbedView.ParameterTabbedView ParameterTabbedView
		{
			get { return mParameterTabbedView;}
		}
		
		#endregion Public members

		#region Properties
		
		public System.Windows.Forms.Panel PanelLifeView
		{
			get
			{ return panelLifeView; }
			set
			{ panelLifeView = value; }
		}
		

		#endregion Properties
		
		#region Construction
        
		private string mParameterTabbedViewFile = string.Empty;
		private string mDTMAssemblyFile = string.Empty;
		
		public ApplicationView(AbstractDTMLifeView abstractDTMLifeView, string parameterTabbedViewFile, string dtmAssemblyFile)
		{
			mAbstractDTMLifeView = abstractDTMLifeView;
			InitializeComponent();	
			mParameterTabbedViewFile = parameterTabbedViewFile;
			mDTMAssemblyFile = dtmAssemblyFile;
			// Bitmaps are looked up by name in a resource set embedded in this assembly;
			// GetButtonImage reads from it.
			mBitmapResourceManager = new ResourceManager("DRASATOR.DeviceControlsLib.AbstractDiviceControls.ControlBitmaps", System.Reflection.Assembly.GetExecutingAssembly());
		}
		#endregion
		
		#region public methods

        /// <summary>
        /// The interface overload converts the dataset with 'as', so a dataset of another type
        /// reaches InitDTM2 as null.
        /// </summary>
        public void InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo) => InitDTM2(dataSet as ParameterDataSet, bo);
		public void InitDTM2(Ixmetia.DTMKit.DeviceDescription.ParameterDataSet editDtm2DataSet, DTMBObase bo)
		{
			// Layout is suspended while controls are created and added, and is resumed at the end
			// without forcing an immediate layout pass.
			this.SuspendLayout();

			// bo must be a DTMLib.DTMBO, because the cast result is dereferenced without a check.
			// It is set first, because GetButtonImage reports a failed bitmap through it.
			mBO = bo as DRASATOR.DTMLib.DTMBO;

			// These images replace the ones set in InitializeComponent; when loading fails the
			// button is left with no image.
			mButtonMinimize.Image = GetButtonImage(mBitmapResourceManager, "MinimizeArrow.bmp");
			mButtonMaximize.Image = GetButtonImage(mBitmapResourceManager, "MaximizeArrow.bmp");

			mParameterTabbedView = new ParameterTabbedView.ParameterTabbedView(editDtm2DataSet, bo, mDTMAssemblyFile);
			// The loader is given the tabbed view, and Parse runs before Build below.
			mTabsXmlLoader = new TabsXmlLoader(mParameterTabbedView);

			// This is null when the configuration parameters are of another type, and mManager
			// then keeps its earlier value.
			DRASATOR.DTMLib.Parameters parameters = mBO.Kernel.Configuration.Parameters as DRASATOR.DTMLib.Parameters;

			if (parameters != null)
			{
				// mManager stays null when the parameters are not the DTMLib type, and is then
				// passed to Parse as null.
				mManager = parameters.Manager as DRASATOR.DTMLib.Parameter.Manager;
			}

			// With an empty file name no tabs are parsed or built, but the view is still added
			// below.
			if (mParameterTabbedViewFile != string.Empty)
			{
				mTabsXmlLoader.Parse(mParameterTabbedViewFile, mManager);
				mParameterTabbedView.Build();
			}
			// The life view is initialised after the tabs are built, but before either view is
			// docked and added to its panel.
			mAbstractDTMLifeView.InitDTM2(editDtm2DataSet, bo);
			
			mAbstractDTMLifeView.Dock = DockStyle.Fill;
			mParameterTabbedView.Dock = DockStyle.Fill;
			
			panelLifeView.Controls.Add(mAbstractDTMLifeView);
			panelTabbedView.Controls.Add(mParameterTabbedView);

			this.ResumeLayout(false);
		}
		
		private System.Drawing.Image GetButtonImage(System.Resources.ResourceManager mBitmapResourceManager, string bitmapName)
		{
			try
			{
				// A missing or non-bitmap resource leaves bitMap null, so MakeTransparent throws
				// and the catch path runs.
				System.Drawing.Bitmap bitMap = mBitmapResourceManager.GetObject(bitmapName) as System.Drawing.Bitmap;
				bitMap.MakeTransparent();
				return bitMap;
			}
			catch (System.Exception e)
			{
				// Reporting here and returning null lets InitDTM2 go on with no button image
				// instead of stopping.
				mBO.Kernel.OnError("Error on loading bitmap '" + bitmapName + "'.", e);
				return null;
			}
		}
		
		/// <summary>
		/// Online state changes are ignored by this view.
		/// </summary>
		public void OnlineStateChanged(bool isOnline)
		{
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					// Contained components are released only on an explicit dispose, not from the
					// finaliser path.
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

        /// <summary>
        /// Virtual with an empty body, so subclasses can add their own release steps.
        /// </summary>
        public virtual void PrepareToReleaseDTM2()
        {
        }

        public List<IDtm2Component> Childs
        {
            get
            {
                // This property always throws, so callers must not read it.
                throw new System.NotSupportedException();
            }
        }



        /// <summary>
        /// Panels dock in reverse order of Controls.Add, so panelLifeView (added last) takes the
        /// top 400 px, the splitter sits beneath it, and panelTabbedView fills the rest; changing
        /// the add order changes the layout.
        /// </summary>
        private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ApplicationView));
			this.panelApplicationView = new System.Windows.Forms.Panel();
			this.panelTabbedView = new System.Windows.Forms.Panel();
			this.mButtonMinimize = new System.Windows.Forms.Button();
			this.mButtonMaximize = new System.Windows.Forms.Button();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panelLifeView = new System.Windows.Forms.Panel();
			this.panelApplicationView.SuspendLayout();
			this.panelTabbedView.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelApplicationView
			// 
			this.panelApplicationView.Controls.Add(this.panelTabbedView);
			this.panelApplicationView.Controls.Add(this.splitter1);
			this.panelApplicationView.Controls.Add(this.panelLifeView);
			this.panelApplicationView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelApplicationView.Location = new System.Drawing.Point(0, 0);
			this.panelApplicationView.Name = "panelApplicationView";
			this.panelApplicationView.Size = new System.Drawing.Size(700, 670);
			this.panelApplicationView.TabIndex = 0;
			// 
			// panelTabbedView
			// 
			this.panelTabbedView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelTabbedView.Controls.Add(this.mButtonMinimize);
			this.panelTabbedView.Controls.Add(this.mButtonMaximize);
			this.panelTabbedView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelTabbedView.Location = new System.Drawing.Point(0, 404);
			this.panelTabbedView.Name = "panelTabbedView";
			this.panelTabbedView.Size = new System.Drawing.Size(700, 266);
			this.panelTabbedView.TabIndex = 2;
			// 
			// mButtonMinimize
			// 
			this.mButtonMinimize.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.mButtonMinimize.Enabled = false;
			this.mButtonMinimize.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.mButtonMinimize.Image = ((System.Drawing.Image)(resources.GetObject("mButtonMinimize.Image")));
			this.mButtonMinimize.Location = new System.Drawing.Point(645, 0);
			this.mButtonMinimize.Name = "mButtonMinimize";
			this.mButtonMinimize.Size = new System.Drawing.Size(25, 17);
			this.mButtonMinimize.TabIndex = 1;
			this.mButtonMinimize.Click += new System.EventHandler(this.mButtonMinimize_Click);
			// 
			// mButtonMaximize
			// 
			this.mButtonMaximize.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.mButtonMaximize.BackColor = System.Drawing.SystemColors.Control;
			this.mButtonMaximize.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.mButtonMaximize.Location = new System.Drawing.Point(670, 0);
			this.mButtonMaximize.Name = "mButtonMaximize";
			this.mButtonMaximize.Size = new System.Drawing.Size(25, 17);
			this.mButtonMaximize.TabIndex = 0;
			this.mButtonMaximize.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.mButtonMaximize.Click += new System.EventHandler(this.mButtonMaximize_Click);
			// 
			// splitter1
			// 
			this.splitter1.BackColor = System.Drawing.SystemColors.Control;
			this.splitter1.Cursor = System.Windows.Forms.Cursors.HSplit;
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter1.Location = new System.Drawing.Point(0, 400);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(700, 4);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			// 
			// panelLifeView
			// 
			this.panelLifeView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelLifeView.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelLifeView.Location = new System.Drawing.Point(0, 0);
			this.panelLifeView.Name = "panelLifeView";
			this.panelLifeView.Size = new System.Drawing.Size(700, 400);
			this.panelLifeView.TabIndex = 0;
			// 
			// ApplicationView
			// 
			this.Controls.Add(this.panelApplicationView);
			this.Name = "ApplicationView";
			this.Size = new System.Drawing.Size(700, 670);
			this.panelApplicationView.ResumeLayout(false);
			this.panelTabbedView.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		
		/// <summary>
		/// Hiding the top panel and the splitter lets the Fill-docked tabbed panel take the whole
		/// height; only one of the two buttons is enabled at a time.
		/// </summary>
		void mButtonMaximize_Click(object sender, System.EventArgs e)
		{
		   mButtonMaximize.Enabled = false;
		   mButtonMinimize.Enabled = true;
		   panelLifeView.Visible = false;
		   splitter1.Visible = false;			
		}
		
		/// <summary>
		/// Reverses the maximize handler: showing the life panel and splitter again gives the
		/// tabbed panel back only the remaining height.
		/// </summary>
		void mButtonMinimize_Click(object sender, System.EventArgs e)
		{
		   mButtonMaximize.Enabled = true;
		   mButtonMinimize.Enabled = false;
		   panelLifeView.Visible = true;
		   splitter1.Visible = true;				
		}
	
	}

}
