/*
 * Defines the IO view's view model, which adds no members of its own beyond what
 * DTMCommonViewViewModel provides.
 */
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DTMPumpDrive2Views;
using Ixmetia.GUILib.Command;

namespace DRASATOR.IOView
{
    public class DTMIOViewViewModel : DTMCommonViewViewModel
    {
        /// <summary>
        /// Passes both arguments unchanged to the base constructor and does no setup of its own.
        /// </summary>
        public DTMIOViewViewModel(IParameterManager parameterManager, CommandInfo commandInfo)
            : base(parameterManager, commandInfo)
        {
        }
    }
}
