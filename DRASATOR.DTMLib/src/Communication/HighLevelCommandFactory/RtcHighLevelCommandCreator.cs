/*
 * Creator registered for RTC commands whose name and contents depend on the requested direction:
 * FromDevice reads the clock, and any other value writes it.
 */
using System;
using System.Linq;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DTMLib.Engine;
using Ixmetia.ProtocolContract;

namespace DRASATOR.DTMLib.Communication.HighLevelCommandFactory
{
    [HighLevelCommandFactoryInfo(HighLevelCommandType = typeof(RTC))]
    public class RtcHighLevelCommandCreator : HighLevelCommandCreatorBase<RTC>
    {
        public override RTC CreateCommand(int deviceAddress, IORequest direction, IParameterManager parameterManager, IGlobalParameterDataSet dataset, Kernel kernel)
        {
            var command = new RTC();
            if (direction == IORequest.FromDevice)
            {
                command.Name = "Get date and time from device";
                // Zero ticks is midnight, 1 January of year 1. The write branch assigns no
                // DateTime, so the command holds whatever RTC sets at construction unless the
                // caller fills it.
                command.DateTime = new DateTime(0);
            }
            else
            {
                command.Name = "Put date and time into device";
            }
            return command;
        }
    }
}
