/*
 * Writes a value to the OPC item named by the request's MapToVariable. The value is extracted from
 * the request data, must be non-empty, and is passed with the item id to the driver's Write. The
 * reply is OPC_WRITE_OK when the write reports success and OPC_ERROR otherwise.
 */
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.LevelControlLib.Communication;
using Ixmetia.Common.Localization;

namespace DRASATOR.OPC.Command
{
    public class PutParameterUsingIdOpcCommand : OpcCommand
    {
        #region Constants

        private const string OPC_WRITE_OK = "OPC_WRITE_OK";

        #endregion Constants

        public PutParameterUsingIdOpcCommand(ILocalizationManager localization, IDriver driver) : base(localization, driver)
        { }

        protected override string OnExecute(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings)
        {
            string mapToVariable = requestSettings.MapToVariable;
            if(mapToVariable != null || mapToVariable.Length > 0)
            {
                string value = ServiceProtocolRequestHelper.ExtractValueFromRequestData(protocolRequestFrame.Data);
                // An empty value is thrown as OpcException rather than returned, so the base
                // Execute puts its localized text in the response frame's Error and replies
                // OPC_ERROR.
                if(value == null || value.Length < 1)
                {
                    throw new OpcException(Localization.GetResString(DTMLib.Config.DefaultResource + "ERR_TEXT_OPC_NO_VALUE_SPECIFIED"));
                }
                if(mOpcDriver.Write(mapToVariable, value))
                {
                    return OPC_WRITE_OK;
                }
            }
            return OPC_ERROR;
        }
    }
}
