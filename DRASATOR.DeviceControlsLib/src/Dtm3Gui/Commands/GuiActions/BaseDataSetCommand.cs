/*
 * Lets the user pick a file and then runs asynchronous data-set work on it. The constructor builds
 * an AppDataManager from the kernel behind DtmGuiManager.Bo and the ParameterManager of its
 * ParametersNew. Subclasses supply the dialog and the per-file work. OnExecute shows the dialog
 * and, on OK with a non-empty file name, queues ProcessSelectedFile on the thread pool.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DTMLib;
using Ixmetia.DTMKit.Engine;
using Ixmetia.GUILib;
using Ixmetia.GUILib.Command;
using Ixmetia.GUILib.Common;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.GuiActions
{
    public abstract class BaseDataSetCommand : Dtm3GuiCommand
    {
        protected AppDataManager AppDataManager { get; private set; }

        public BaseDataSetCommand(IGUI gui, CommandDescriptor commandDescription) : base(gui, commandDescription)
        {
            var kernel = DtmGuiManager.Bo.Kernel;
            // The cast throws InvalidCastException if the kernel's Parameters is not a
            // ParametersNew, so such a kernel cannot build this command.
            var paramsNew = (ParametersNew)kernel.Parameters;
            var parameterManager = paramsNew.ParameterManager;

            AppDataManager = new AppDataManager(kernel, parameterManager);
        }

        protected abstract FileDialog CreateFileDialog();
        protected abstract Task ProcessSelectedFile(string filename);

        protected sealed override bool OnExecute(CommandInfo commandInfo = null)
        {
            using (var fileDialog = CreateFileDialog())
            {
                var result = fileDialog.ShowDialog();
                if (result == DialogResult.OK && !string.IsNullOrEmpty(fileDialog.FileName))
                {
                    // The returned value only says whether the work was queued. Errors in the
                    // async work are logged, not seen by the caller. The file name is read before the
                    // using block disposes the dialog.
                    var fileName = fileDialog.FileName;
                    // WaitCallback returns void, so this lambda is async void and nothing awaits
                    // it. An exception escaping it would be rethrown on a pool thread and end the
                    // process, which is why the body catches everything.
                    return ThreadPool.QueueUserWorkItem(async (x) =>
                    {
                        try
                        {
                            // ProcessSelectedFile starts on a thread-pool thread, not the UI
                            // thread, so UI work in an implementation has to be marshalled.
                            await ProcessSelectedFile(fileName);
                        }
                        catch (Exception ex)
                        {
                            DtmGuiManager.Bo.Kernel.ErrorLogger.Error(ex.Message, ex);
                        }
                    });
                }
            }
            // Reached on cancel or on an empty file name; false means nothing was queued.
            return false;
        }

        public override Visibility CheckVisibility()
        {
            return new Visibility(true, true);
        }

        protected override void OnPrepareToRelease()
        {
        }
    }
}
