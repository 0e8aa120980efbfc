/*
 * Carries the upload command and the global parameter data set to handlers of an upload-finished
 * event; both are stored as given and stay settable afterwards.
 */
using DRASATOR.BusinessModel.Parameter;

namespace DRASATOR.BusinessModel
{
    using System;

    using Ixmetia.ProtocolContract;

    public class UploadFinishedEventArgs : EventArgs
    {
        public UploadFinishedEventArgs(UploadParameter uploadCommand, IGlobalParameterDataSet globalParameterDataSet)
        {
            UploadCommand = uploadCommand;
            GlobalParameterDataSet = globalParameterDataSet;
        }

        public UploadParameter UploadCommand { get; set; }

        public IGlobalParameterDataSet GlobalParameterDataSet { get; set; }
    }
}
