/*
 * Asks the user for a PW5 project path with a save dialog and hands that path to the extension
 * plug-in callback's SaveProject. The service is enabled exactly when the kernel has a plug-in
 * callback.
 */
using System;
using System.Windows.Forms;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Services.Online;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Services.Quanevel
{
    public class SaveProjectService : ExtensionPlugInServices
    {
        private readonly Kernel mKernel;
        private DataSetManagerNew DataSetManager { get; set; }

        public SaveProjectService(Kernel kernel, DataSetManagerNew dataSetManager)
            : base(kernel, null)
        {
            DataSetManager = dataSetManager;
            mKernel = kernel;
        }

        /// <summary>
        /// Returns the chosen path, or an empty string when the dialog is cancelled or throws. A
        /// thrown exception is logged through the kernel's error logger.
        /// </summary>
        private string SelectProjectFile()
        {
            var projectFileName = string.Empty;
            try
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "QuaneVel 5.x (*.PW5)|*.PW5";
                saveFileDialog.DefaultExt = "PW5";
                saveFileDialog.FileName = projectFileName;
                saveFileDialog.OverwritePrompt = true;
                saveFileDialog.CheckPathExists = true;
                saveFileDialog.RestoreDirectory = false;
                saveFileDialog.ValidateNames = true;
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    projectFileName = saveFileDialog.FileName;
                }
            }
            catch (Exception e)
            {
                mKernel.ErrorLogger.Error("Error on save quanevel project", e);
            }
            return projectFileName;
        }

        public override bool IsEnabled
        {
            get { return ExtensionPlugInEnabled; }
        }

        public override bool Execute()
        {
            var projectFile = SelectProjectFile();
            // An empty path from a cancelled or failed dialog skips the save. The dialog is shown
            // before IsEnabled is checked.
            if (!string.IsNullOrEmpty(projectFile) && IsEnabled)
            {
                SaveProject(projectFile);
            }

            return false;
        }
    }
}
