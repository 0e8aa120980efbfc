/*
 * Supplies the XML namespace prefix and the schema name used by every request and response class.
 */
using Ixmetia.DTMKit.XML;

namespace DRASATOR.LevelControlLib.Xml
{
    public class Communication
    {
        public static string CommunicationSchema { get { return "FDTPumpControlCommunication"; } }
        public static string XMLNms { get { return "pumpcontrol"; } }
    }
}
