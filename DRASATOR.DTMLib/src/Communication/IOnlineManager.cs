using System;
using System.Collections;
using System.Collections.Generic;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.ProtocolContract;

namespace DRASATOR.DTMLib.Communication
{
    /// <summary>
    /// Upload and ExecuteHighLevelCommand report success as bool. The event uses the delegate type
    /// nested in OnlineManager.
    /// </summary>
    public interface IOnlineManager
    {
        /// <summary>
        /// Information has returned from server for upload request
        /// </summary>
        /// <param name="invokeId">Parameters have been recived with this InvokeId</param>
        /// <param name="parameterList">List of received parameter [System.Collections.ArrayList of System.UInt32]</param>
        /// <param name="dataSet">The <see cref="ParameterDataSet"/> with the recieved parameter.</param>
        /// <param name="showprogress">False -> false progress bar;</param>
        /// <param name="isCyclicalUpload">True if the upload was started by the cyclical uploader</param>
        bool Upload(string invokeId, ArrayList parameterList, ParameterDataSet dataSet, bool showprogress, bool isCyclicalUpload);
        /// <summary>
        /// commandFinishedDelegates is optional and defaults to null. Each given action receives
        /// the finished Command.
        /// </summary>
        bool ExecuteHighLevelCommand(Command highLevelCommand, ParameterDataSet dataSet, string description, List<Action<Command>> commandFinishedDelegates = null);

        event OnlineManager.UpDownloadFinishedDelegate UpDownloadFinishedEvent;

    }
}
