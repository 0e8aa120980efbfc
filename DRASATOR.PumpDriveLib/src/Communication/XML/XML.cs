/*
 * Holds the namespace prefix and schema name that every message class in this namespace passes to
 * its base constructor.
 */
namespace DRASATOR.PumpDriveLib.Communication.XML
{
    public class XML
    {
        public static string XMLNms
        {
            get { return "modbus"; }
        }

        public static string CommunicationSchema
        {
            get { return "FDTModbusCommunication"; }
        }
    }
}
