/*
 * Declares the delegate type for handlers that receive a sender object and
 * DeviceIdentifiedEventArgs.
 */
using System;
using DRASATOR.IDTMLib;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.DTMLib.Firmware.PumpDrive;

namespace DRASATOR.DTMLib.Communication
{
    #region Delegates

    public delegate void DeviceIdentifiedEventhandler(Object sender, DeviceIdentifiedEventArgs e);

    #endregion
}
