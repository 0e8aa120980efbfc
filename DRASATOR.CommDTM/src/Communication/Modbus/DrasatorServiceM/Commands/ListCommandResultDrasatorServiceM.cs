/*
 * Holds a command result's ushort parameter IDs in a list that starts empty.
 */
using DRASATOR.DTMLib.Communication;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands
{
    public class ListCommandResultDrasatorServiceM : CommandResultDrasatorServiceM
    {
        #region Construction
        public ListCommandResultDrasatorServiceM()
        {
            ParameterIds = new System.Collections.Generic.List<ushort>();
        }
        #endregion

        /// <summary>
        /// Callers cannot replace the list, only change its contents.
        /// </summary>
        public System.Collections.Generic.List<ushort> ParameterIds { get; private set; }
    }
}
