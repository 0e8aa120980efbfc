/*
 * Reads one parameter by passing the request's MapToVariable to the EasyKit driver and returning
 * the value the driver fills in as the reply data.
 */
using DRASATOR.EasyKit.Communication;
using DRASATOR.LevelControlLib.Communication;
using System;
using Ixmetia.Common.Localization;
using DRASATOR.DTMLib.Communication;

namespace DRASATOR.EasyKit.Command
{
    public class GetParameterUsingIdEasyKitCommand : EasyKitCommand
    {
        public GetParameterUsingIdEasyKitCommand(ILocalizationManager localization, EasyKitDriver driver) : base(localization, driver)
        {
        }

        protected override string OnExecute(ProtocolRequestFrame serviceProtocolRequestFrame, RequestSettings requestSettings)
        {
            try
            {              
                string easykitReplyData = "";

                // The filled value is returned only when Read reports success. A false result or
                // an exception falls through to the fixed error text, which the base Execute sends
                // as ordinary data with an empty Error.
                if (mEasyKitDriver.Read(requestSettings.MapToVariable, ref easykitReplyData))
                {
                    return Convert.ToString(easykitReplyData);
                }
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("Error on execute EasyKit read command for parameter: '{0}' !", requestSettings.MapToVariable);

                Log(errorMessage, ex);
            }

            return "EasyKit read command error";
        }
    }
}
