/*
 * Builds the RootMenu command the factory asks for, with a localized name chosen by direction. The
 * factory then sets the device address and, for directed commands, the direction.
 */
using System;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DTMLib.Engine;
using Ixmetia.ProtocolContract;

namespace DRASATOR.DTMLib.Communication.HighLevelCommandFactory
{
    /// <summary>
    /// Kept so RootMenu requests still find a creator.
    /// </summary>
    [HighLevelCommandFactoryInfo(HighLevelCommandType = typeof(RootMenu))]
    [Obsolete("RootMenu command is replaced by up-/ download parameters. Keep class for compatibility.")]
    public class RootMenuHighLevelCommandCreator : HighLevelCommandCreatorBase<RootMenu>
    {
        /// <summary>
        /// Only direction and the kernel's localization are read; the address, parameter manager
        /// and data set are not used here.
        /// </summary>
        public override RootMenu CreateCommand(int deviceAddress, IORequest direction, IParameterManager parameterManager, IGlobalParameterDataSet globalDataSet, Kernel kernel)
        {
            // Any direction other than Read gets the write label.
            string commandName = (direction == IORequest.FromDevice)
                                   ? kernel.Localization.GetResString(Config.DefaultResource + "LBL_COMMAND_ROOTMENU_READ")
                                   : kernel.Localization.GetResString(Config.DefaultResource + "LBL_COMMAND_ROOTMENU_WRITE");

            // No address is set here; the factory assigns it after this returns.
            return new RootMenu { Name = commandName, ShowProgress = true };
        }
    }
}
