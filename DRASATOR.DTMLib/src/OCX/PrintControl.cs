/*
 * Presents a printable HTML rendering of function 19's parameters by hosting a
 * ParameterComparerControl. OnInit builds the browser control. When embedded, it also binds
 * DTM2DataSet to that function, hides the Close button and applies ControlName, so these
 * properties must be set before OnInit. Once the browser reports ready, the kernel's documentation
 * for the function call is transformed with XSLPrintFile into HTML and written into the browser.
 * Both release paths unhook the ready handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.GUILib;
using DRASATOR.DTMLib.Engine;
using Ixmetia.Common.Localization;

namespace DRASATOR.DTMLib.OCX
{
    public class PrintControl : DTMPO
    {
        /// <summary>
        /// Function id used both to bind the embedded data set and in the documentation request, so
        /// both refer to the same function.
        /// </summary>
        private const int CONST_FUNCTION_ID = 19;
        private ParameterComparerControl mBrowserControl = null;

        public Ixmetia.DTMKit.DeviceDescription.ParameterDataSet DTM2DataSet { private get; set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public PrintControl(ILocalizationManager localization)
        {
            Localization = localization ?? throw new ArgumentNullException("localization");
        }

        protected override void OnInit(int functionId)
        {
            InitializeComponent();
            BrowserControlSetup();

            if (IsEmbeddedControl)
            {
                // Throws when the kernel has no function with this id; DTM2DataSet is assigned as
                // it stands, even when null.
                AssignDtm2OnlineDatasetToFunctionOfView();
                mBrowserControl.DisableCloseButton();
                InitializeControlName();
            }
        }

        #region DTM2 Embedded PO

        private void AssignDtm2OnlineDatasetToFunctionOfView()
        {
            Ixmetia.DTMKit.Engine.Function function = DTM.Kernel.Configuration.Functions.List.Get(CONST_FUNCTION_ID);
            if(function == null)
                throw new Exception("Can't find dtm function for DTM2Print control.");

            function.DataSet = DTM2DataSet;
        }

        #endregion

        #region Member Events Implementation

        protected override void OnPrepareToRelease()
        {
            CleanResources();
        }

        public override void PrepareToReleaseDTM2()
        {
            CleanResources();
            base.PrepareToReleaseDTM2();
        }

        private void InitializeComponent()
        {
            //
            // ParameterComparer
            //
            Name = "ParameterComparer";
            Size = new Size(280, 176);
        }

        #endregion

        #region member

        private void InitializeControlName()
        {
            if (!string.IsNullOrEmpty(ControlName))
                Name = ControlName;
        }

        private void CleanResources()
        {
            // remove event hook
            if (mBrowserControl != null)
            {
                // After this, browser navigations no longer trigger OnBrowserControlReady.
                mBrowserControl.BrowserReadyEvent -= OnBrowserControlReady;
            }
        }

        private void BrowserControlSetup()
        {
            SuspendLayout();
            mBrowserControl = new ParameterComparerControl(this);
            // Subscribed before the control is added, so the handler is in place before the
            // control's Load starts the navigation that raises the event.
            mBrowserControl.BrowserReadyEvent += OnBrowserControlReady;
            mBrowserControl.Dock = DockStyle.Fill;
            Controls.Add(mBrowserControl);
            ResumeLayout();
        }

        private void OnBrowserControlReady(object sender, EventArgs e)
        {
            string stringData = DTM.Kernel.Documentation.GetDocumentation(FunctionString());
            // The cast requires the kernel's documentation object to be the device library's
            // Documentation type, which supplies the XSL transform.
            string target = ((DRASATOR.DTMLib.Parameter.Documentation) DTM.Kernel.Documentation).TransformXSLToHTML(stringData, XSLPrintFile);

            mBrowserControl.ShowResults(target);
        }

        private string FunctionString()
        {
            // For id 19 this yields an FDT root holding one FDTFunctionCall element whose
            // func:functionId attribute is 19.
            return "<?xml version=\"1.0\"?>" +
                   "<FDT xmlns=\"x-schema:DTMFunctionCallSchema.xml\" " +
                   "xmlns:func=\"x-schema:DTMFunctionsSchema.xml\" " +
                   "xmlns:appId=\"x-schema:FDTApplicationIdSchema.xml\" " +
                   "xmlns:ops=\"x-schema:FDTOperationPhaseSchema.xml\" >" +
                    "<FDTFunctionCall func:functionId=\"" + CONST_FUNCTION_ID + "\"/>\n" +
                    "</FDT>";
        }

        #endregion


        #region Public

        public string XSLPrintFile { private get; set; }

        public string ControlName { private get; set; }

        #endregion
    }
}
