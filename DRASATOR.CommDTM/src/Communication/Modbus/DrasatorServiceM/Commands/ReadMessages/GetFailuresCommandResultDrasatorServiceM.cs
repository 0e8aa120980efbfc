/*
 * Carries one page of decoded message objects from a device message read, plus paging flags.
 */
using System.Collections.Generic;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands.ReadMessages
{
    public class GetFailuresCommandResultDrasatorServiceM : CommandResultDrasatorServiceM
    {
        public GetFailuresCommandResultDrasatorServiceM()
        {
            
        }
        public bool MoreFollows { get; set; }
        /// <summary>
        /// Set only when MoreFollows is true; otherwise stays 0.
        /// </summary>
        public ushort NextIndex { get; set; }

        public readonly List<MessageObject> Messages = new List<MessageObject>();
    }
}
