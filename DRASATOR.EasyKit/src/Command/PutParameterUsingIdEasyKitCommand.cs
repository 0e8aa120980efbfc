/*
 * Writes one parameter by taking the value from the request frame's data and writing it through
 * the driver under the request's MapToVariable.
 */
using DRASATOR.EasyKit.Communication;
using DRASATOR.LevelControlLib.Communication;
using System;
using Ixmetia.Common.Localization;
using DRASATOR.DTMLib.Communication;

namespace DRASATOR.EasyKit.Command
{
    public class PutParameterUsingIdEasyKitCommand : EasyKitCommand
    {
        public PutParameterUsingIdEasyKitCommand(ILocalizationManager localization, EasyKitDriver driver) : base(localization, driver)
        {
        }

        protected override string OnExecute(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings)
        {
            try
            {
                string parameterValueAsString = ServiceProtocolRequestHelper.ExtractValueFromRequestData(protocolRequestFrame.Data);

                // A false result and an exception both produce the same error text, which is
                // returned as reply data rather than thrown, so the base Execute leaves Error
                // empty.
                if (mEasyKitDriver.Write(requestSettings.MapToVariable, parameterValueAsString))
                {
                    // On success this returns a fixed confirmation, not the written value.
                    return "EasyKit write command OK";
                }
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("Error on execute EasyKit write command for parameter: '{0}' !", requestSettings.MapToVariable);

                Log(errorMessage, ex);
            }

            return "EasyKit write command error";
        }
    }
}
