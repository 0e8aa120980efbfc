/*
 * Reads or writes a device's root menu over the DRASATOR Service M protocol as a list parameter,
 * identified by the RootMenu command's InternalIdOfListDataObject. Reading turns each non-zero
 * parameter id in the list into a menu entry. Writing sends the MenuIndex of every entry in order.
 * Negative acknowledgements and exceptions become errors on the command and in the IO result
 * logger. The class is marked obsolete in favour of plain parameter upload and download.
 */
using DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Engine;
using DRASATOR.LevelControlLib.Communication;
using System;
using System.Linq;
using Ixmetia.DTMKit.Trace;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.HighLevel.Executer
{
    /// <summary>
    /// Executer class for running the "RootMenu" command on the device using the DRASATOR Service M protocol.
    /// </summary>
    [Obsolete("RootMenu should no longer be used. Use Parameter upload / download to change the root menu.")]
    public class RootMenuExecuterDrasatorServiceM : HighLevelExecuter
    {
        private readonly ReadListParameterDrasatorServiceMCommand mReadListParameterDrasatorServiceMCommand;
        private readonly WriteListParameterDrasatorServiceMCommand mWriteListParameterDrasatorServiceMCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="RootMenuExecuterDrasatorServiceM"/> class.
        /// </summary>
        /// <param name="driver">The driver for the communication.</param>
        /// <param name="kernel">The kernel.</param>
        /// <param name="ioResultLogger">The io result logger.</param>
        /// <param name="encryptionActivated">if set to <c>true</c> [encryption activated].</param>
        /// <param name="logMethodDelegate">A delegate to log a command direction to the given logger</param>
        public RootMenuExecuterDrasatorServiceM(IDriver driver, Kernel kernel, KitLogger ioResultLogger, bool encryptionActivated, LogMethodDelegate logMethodDelegate)
          : base(driver, kernel, ioResultLogger, encryptionActivated, logMethodDelegate)
        {
            // Unlike the other executers, this one passes the encryption flag to the constructor;
            // later changes arrive through OnEncryptionActivated.
            mReadListParameterDrasatorServiceMCommand = new ReadListParameterDrasatorServiceMCommand(driver, encryptionActivated);
            mReadListParameterDrasatorServiceMCommand.AssignLoggingDelegate(logMethodDelegate);
            mWriteListParameterDrasatorServiceMCommand = new WriteListParameterDrasatorServiceMCommand(driver, encryptionActivated);
            mWriteListParameterDrasatorServiceMCommand.AssignLoggingDelegate(logMethodDelegate);
        }

        protected override void OnEncryptionActivated(bool encryptionActivated)
        {
            mReadListParameterDrasatorServiceMCommand.EncryptionActivated = encryptionActivated;
            mWriteListParameterDrasatorServiceMCommand.EncryptionActivated = encryptionActivated;
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="highLevelCommand">The high level command.</param>
        /// <param name="protocolSettings">The protocolsettings.</param>
        protected override void ExecuteInternal(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            string errorMessage;
            var rootMenuCommand = highLevelCommand as RootMenu;

            if (rootMenuCommand != null)
            {
                try
                {
                    // MapDeviceAddress turns address 247 into 0 and passes other addresses through
                    // unchanged.
                    int deviceNumber = MapDeviceAddress(rootMenuCommand.DeviceAddress);

                    // Any direction other than FromDevice writes the command's entries.
                    if (rootMenuCommand.Direction == IORequest.FromDevice)
                    {
                        // The list object id is narrowed to ushort, so ids above 65535 wrap.
                        ListCommandResultDrasatorServiceM readRootMenuResult = mReadListParameterDrasatorServiceMCommand.ReadListParameter(deviceNumber, (ushort)rootMenuCommand.InternalIdOfListDataObject, protocolSettings);

                        if (readRootMenuResult.Succeeded)
                        {
                            // Zero ids are dropped before the entries are built; for example, a
                            // list of 12, 0, 7, 0 yields the entries 12 and 7.
                            readRootMenuResult.ParameterIds.RemoveAll(parameterId => parameterId == 0);
                            
                            // Entries are appended to whatever the command already holds, because
                            // the list is not cleared first.
                            foreach (var parameterId in readRootMenuResult.ParameterIds)
                                rootMenuCommand.Entries.Add(new RootMenu.RootMenuEntry { MenuIndex = parameterId });
                        }
                        else HandleHighLevelCommandError(rootMenuCommand, readRootMenuResult.NACKErrorCode.ToString());
                    }
                    else
                    {
                        // MenuIndex values are cast to ushort in entry order, so an index of 65536
                        // would be sent as 0. Zero values are not filtered out on this path.
                        ListCommandResultDrasatorServiceM writeRootMenuResult = mWriteListParameterDrasatorServiceMCommand.WriteListParameter(deviceNumber, (ushort)rootMenuCommand.InternalIdOfListDataObject,
                            rootMenuCommand.Entries.Select(rootMenuEntry => (ushort)rootMenuEntry.MenuIndex).ToList(), protocolSettings);

                        if (!writeRootMenuResult.Succeeded)
                            HandleHighLevelCommandError(rootMenuCommand, writeRootMenuResult.NACKErrorCode.ToString());
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from either direction are reported on the command, so the caller
                    // sees them in Errors rather than as a thrown exception.
                    errorMessage = string.Format("Error on executing the RootMenu command: {0}", ex.Message);
                    HandleHighLevelCommandError(rootMenuCommand, errorMessage);
                    return;
                }
            }
            else
            {
                // Without a RootMenu command the message can only be logged.
                errorMessage = "Error on casting the high level command as RootMenu command";
                HandleHighLevelCommandError(null, errorMessage);
            }
        }
    }
}
