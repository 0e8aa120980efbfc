/*
 * Answers a get-parameter request by reading one OPC item through the base command's driver and
 * returning the read text unchanged as the result. Only the request settings choose the item; the
 * request frame is not used.
 */
using DRASATOR.LevelControlLib.Communication;
using DRASATOR.DTMLib.Communication;
using Ixmetia.DTMKit.Trace;
using DRASATOR.DTMLib.Drivers;
using Ixmetia.Common.Localization;
using Ixmetia.ProtocolContract;
using DRASATOR.OPC.Communication;

namespace DRASATOR.OPC.Command
{
    public class GetParameterUsingIdOpcCommand : OpcCommand
    {
        public GetParameterUsingIdOpcCommand(ILocalizationManager localization, IDriver driver) :
            base(localization, driver)
        {

        }

        /// <summary>
        /// MapToVariable holds the OPC item id; an unknown id throws from the communication
        /// manager.
        /// </summary>
        protected override string OnExecute(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings)
        {
            string value = mOpcDriver.Read(requestSettings.MapToVariable);

            return value;
        }
    }
}
