/*
 * Plain struct for one service message with id, type, status and three hour-and-time pairs;
 * assigning it copies all fields.
 */
namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands.ReadMessages
{
    /// <summary>
    /// One service message object.
    /// </summary>
    public struct MessageObject
    {
        public ushort Id;
        public byte Type;
        public byte Status;
        public uint OccurrenceHours;
        public uint AcknowledgementHours;
        public uint ClearanceHours;
        public uint OccurrenceTime;
        public uint AcknowledgementTime;
        public uint ClearanceTime;
    }
}
