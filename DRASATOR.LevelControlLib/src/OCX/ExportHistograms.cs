/*
 * Lets the user pick one of three histogram kinds in a combo box and upload that histogram's data
 * from a device, keeping the result in mHistogramData. Start builds the button row and a centred
 * description label, then clears any held data. The upload click locks the combo box and upload
 * button, clears the data and requests the upload. The completion handler, which may run off the
 * UI thread, is marshalled back to it, stores the data on success, updates the label and
 * re-enables the controls. The chart, print and image hooks are left empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using DRASATOR.IDTMLib.DtmFunctions.Histogram;
using DRASATOR.LevelControlLib.OCX.Histogram;
using Manager = Ixmetia.DTMKit.Localisation.Manager;

namespace DRASATOR.LevelControlLib.OCX
{
    public class ExportHistograms : HistogramBaseControl
    {
        private readonly ComboBox mComboBoxSelectHistogramType = new ComboBox();

        public ExportHistograms()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The selected index is cast straight to HistogramType, so the item order added in
        /// InitControls (pressure head, power, flow volume at 0, 1, 2) must match the enum's order;
        /// InitControls selects 0 so the index is never -1 after Start.
        /// </summary>
        protected override HistogramType HistogramType => (HistogramType) mComboBoxSelectHistogramType.SelectedIndex;

        protected override int FunctionID => 1010;

        protected override void Start()
        {
            InitControls();

            labelChartStateInfo.AutoSize = false;
            labelChartStateInfo.TextAlign = ContentAlignment.MiddleCenter;
            // Height becomes twice its old value plus 10, e.g. 20 becomes 50, giving room for the
            // longer description now that AutoSize is off.
            labelChartStateInfo.Height += labelChartStateInfo.Height + 10;
            labelChartStateInfo.Text = Manager.GetResString(Config.DefaultResource + "LBL_EXPORT_HISTO_DESCRIPTION");
            CenterLabelChartStateInfo();
            labelChartStateInfo.Visible = true;

            ResetData();
        }

        private void InitControls()
        {
            // Clearing first means the panel holds only the combo box, the upload button and the
            // save button, in that order.
            flowLayoutPanelSpecialButtons.Controls.Clear();

            var sPressureHead = Manager.GetResString(Config.DefaultResource + "LBL_EXPORT_HISTO_PRESSURE_HEAD");
            var sPower = Manager.GetResString(Config.DefaultResource + "LBL_EXPORT_HISTO_POWER");
            var sFlow = Manager.GetResString(Config.DefaultResource + "LBL_EXPORT_HISTO_FLOW_VOLUME");

            mComboBoxSelectHistogramType.Items.AddRange(new object[] {sPressureHead, sPower, sFlow});
            mComboBoxSelectHistogramType.Enabled = true;
            mComboBoxSelectHistogramType.Visible = true;
            mComboBoxSelectHistogramType.Location = new Point(5, 5);
            mComboBoxSelectHistogramType.SelectedIndex = 0;
            flowLayoutPanelSpecialButtons.Controls.Add(mComboBoxSelectHistogramType);

            // NAVIGATION!
            buttonUpload.Enabled = true;
            buttonUpload.Visible = true;
            flowLayoutPanelSpecialButtons.Controls.Add(buttonUpload);

            // Save stays disabled until the upload completion handler runs.
            buttonSave.Enabled = false;
            buttonSave.Visible = true;
            flowLayoutPanelSpecialButtons.Controls.Add(buttonSave);
        }

        protected override void UploadClickEventhandler(object sender, EventArgs e)
        {
            labelChartStateInfo.Text = Manager.GetResString(Config.DefaultResource + "LBL_EXPORT_HISTO_DATA_IS_BEING_UPLOADED");

            // Both are disabled so the type cannot change and no second upload can start while one
            // is pending; the failure branch below and the completion handler re-enable them.
            buttonUpload.Enabled = false;
            mComboBoxSelectHistogramType.Enabled = false;

            // Clearing before the request means data from an earlier upload or type is not kept
            // while waiting.
            ResetData();

            // Lets begin the waiting match...
            // This only reports a failure to start the upload. The result of a started upload
            // arrives later through OnUploadCompleteHistogramDataFinished.
            if( !UploadHistogramData() )
            {
                var sError = Manager.GetResString(Config.DefaultResource + "ERR_TEXT_HISTOGRAMM_ERROR_ON_UPLOADING_DATA");
                mKernel.ErrorLogger.Error(sError + "\n Details: Upload of histgoram data could not be started.");
                labelChartStateInfo.Text = sError;
                buttonUpload.Enabled = true;
                mComboBoxSelectHistogramType.Enabled = true;
            }
        }

        private void ResetData()
        {
            mHistogramData = null;
        }

        protected override void OnUploadCompleteHistogramDataFinished(DeviceDataLoader devicedataloader, bool success, HistogramData histogramData)
        {
            try
            {
                if (InvokeRequired)
                {
                    // BeginInvoke queues this same method on the UI thread with the same arguments
                    // and returns at once; the queued call then passes the InvokeRequired check
                    // and does the UI work.
                    BeginInvoke(new UploadCompleteHistogramDataEventHandler(OnUploadCompleteHistogramDataFinished), devicedataloader, success, histogramData);
                    return;
                }
                
                if (!success)
                {
                    labelChartStateInfo.Text = Manager.GetResString(Config.DefaultResource + "ERR_TEXT_HISTOGRAMM_ERROR_ON_UPLOADING_DATA");
                }
                else
                {
                    // Data is kept only on success; on failure mHistogramData stays null, as set
                    // by ResetData in the click handler.
                    mHistogramData = histogramData;
                    labelChartStateInfo.Text = Manager.GetResString(Config.DefaultResource + "LBL_EXPORT_HISTO_UPLOAD_FINISHED");
                }

                // navigation
                buttonSave.Enabled = true;
                // Upload and the combo box are re-enabled in both outcomes so the user can retry
                // or choose another type.
                buttonUpload.Enabled = true;

                mComboBoxSelectHistogramType.Enabled = true;
            }
            catch (Exception exception)
            {
                // Exceptions from the UI updates go to the kernel's error handler with the upload
                // error text instead of escaping the callback.
                mKernel.OnError(Manager.GetResString(Config.DefaultResource + "ERR_TEXT_HISTOGRAMM_ERROR_ON_UPLOADING_DATA"), exception);
            }
        }

        /// <summary>
        /// Disposes the specified disposing.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected override void Dispose(bool disposing)
        {
            // components is created in InitializeComponent; the null check covers disposal when it
            // was never set.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
        }
        

        #region Non implemented abstract methods
        
        /// <summary>
        /// These empty overrides satisfy the base class; this control only uploads and holds data,
        /// so it draws, prints and saves no image.
        /// </summary>
        protected override void CreateHistogram2DControl()
        {
            // Nothing to do.
        }

        protected override void CreateHistogram3DControl()
        {
            // Nothing to do.
        }

        protected override void OnPrintClick()
        {
            // Nothing to do.
        }

        protected override void OnSaveAsImage(ImageFormat format, string fileName)
        {
            // Nothing to do.
        }

        #endregion
    }
}
