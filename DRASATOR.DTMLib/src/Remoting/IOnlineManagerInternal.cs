using System;
using System.Collections.Generic;
using DRASATOR.BusinessModel.Parameter;
using Ixmetia.ProtocolContract;
using Ixmetia.DTMKit.DeviceDescription;

namespace DRASATOR.DTMLib.Remoting
{
    /// <summary>
    /// Download addresses devices by index into a preceding scan's result list, so a scan must run
    /// first. It returns a string, not a bool.
    /// </summary>
    public interface IOnlineManagerInternal
    {
        /// <summary>
        /// Downloads the given parameter to the device that was executed a scan before.
        /// </summary>
        /// <param name="deviceIndex">Index of the scan result list</param>
        /// <param name="internalIds">List of parameter ids to download</param>
        /// <param name="waitUntilFinished">True -> dtm waits until data is downloaded, False -> download is executed asynchronous</param>
        /// <param name="onlyModified">True -> only modified parameter will be downloaded to device</param>
        /// <param name="saveAfterRequest">True -> Stores the downloaded parameter into exchange-e</param>
        /// <param name="editDataSet">parameterdataset to download</param>
        string Download(int deviceIndex, int[] internalIds, bool waitUntilFinished, bool onlyModified, bool saveAfterRequest, IParameterDataSet editDataSet);

    }
}
