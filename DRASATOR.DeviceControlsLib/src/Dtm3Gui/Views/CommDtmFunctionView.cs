namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views
{
    using System.Collections.Generic;
    using System.Windows.Forms;
    using DRASATOR.DeviceDescription;
    using DRASATOR.GUILib;
    using DRASATOR.IDTMLib.DtmFunctions;
    using Ixmetia.DTMKit;
    using Ixmetia.DTMKit.DeviceDescription;
    using Ixmetia.Common.Localization;

    /// <summary>
    /// CommDtm Function View
    /// </summary>
    public class CommDtmFunctionView : UserControl, IDtm2Component
    {
        /// <summary>
        /// Parent DTM2 BO
        /// </summary>
        private DTMBObase mBO;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommDtmFunctionView"/> class.
        /// </summary>
        public CommDtmFunctionView()
        {
            InitializeComponent();
            // The code here never adds to this list; PrepareToReleaseDTM2 only clears it.
            Childs = new List<IDtm2Component>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommDtmFunctionView"/> class.
        /// </summary>
        /// <param name="functionId">The function identifier.</param>
        /// <param name="dtmFunctionControlFullQualifiedName">Fullname of the DTM function control.</param>
        public CommDtmFunctionView(int functionId, string dtmFunctionControlFullQualifiedName)
            : this()
        {
            // Both values must be set before InitDtm2, which passes them to the root DTM. Only
            // this constructor sets them.
            FunctionId = functionId;
            DtmFunctionControlFullQualifiedName = dtmFunctionControlFullQualifiedName;
        }

        /// <summary>
        /// Gets or sets the function id.
        /// </summary>
        /// <value>
        /// The function id.
        /// </value>
        private int FunctionId { get; set; }

        /// <summary>
        /// Gets or sets the fullname of the DTM function control.
        /// </summary>
        /// <value>
        /// Fullname of the DTM function control.
        /// </value>
        private string DtmFunctionControlFullQualifiedName { get; set; }


        /// <summary>
        /// This is a function defined by the DTM Kit. It is called followed by the constructor and is called when the
        /// DTM is initiated. It provides access to kit data structures the DTM may need.
        /// </summary>
        /// <param name="dataSet">The data set.</param>
        /// <param name="bo">Parent BO</param>
        public void InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo)
        {
            mBO = bo;
            string systemTag;
            // The root DTM is obtained through the topology manager. If it does not implement
            // IDtmFunctions, nothing is shown.
            IDtmFunctions rootDtm = mBO.Kernel.TopologyManager.GetRootDtm(out systemTag) as IDtmFunctions;
            if (rootDtm != null)
            {
                // The root DTM renders the function control inside this control. The root DTM
                // reference is then released for the same systemTag.
                rootDtm.ShowDtmFunctionInControl(this, FunctionId, DtmFunctionControlFullQualifiedName);
                mBO.Kernel.TopologyManager.ReleaseDtmForSystemTag(systemTag);
            }
        }

        /// <summary>
        /// Onlines the state changed.
        /// </summary>
        /// <param name="isOnline">if set to <c>true</c> [is online].</param>
        public void OnlineStateChanged(bool isOnline)
        {
        }

        /// <summary>
        /// Prepare to release DTM2 component
        /// </summary>
        public void PrepareToReleaseDTM2()
        {
            string systemTag;
            // FunctionId must be the same one used in InitDtm2 so that the matching function
            // control is released. The root DTM is again released for its systemTag.
            IDtmFunctions rootDtm = mBO.Kernel.TopologyManager.GetRootDtm(out systemTag) as IDtmFunctions;
            if (rootDtm != null)
            {
                rootDtm.ReleaseDtmFunctionControl(FunctionId);
                mBO.Kernel.TopologyManager.ReleaseDtmForSystemTag(systemTag);
            }

            Childs.Clear();
        }

        /// <summary>
        /// Gets a list with child childs. Used for running things such as HardwareUpdater.
        /// </summary>
        public List<IDtm2Component> Childs { get; private set; }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
