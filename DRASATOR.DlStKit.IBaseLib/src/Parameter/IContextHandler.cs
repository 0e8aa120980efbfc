/*
 * Context contract: it parses a command line and a config file, opens and closes a database
 * connection, checks an order number and returns its positions through Positions, selects an order
 * and a position, and reports the current order, position and device variant.
 */
namespace DRASATOR.DlStKit.IBaseLib.Parameter
{
    public interface IContextHandler
    {
        int ParseCommandLine(string[] CommandLineArgs);
        int ParseConfigFile(string ConfigFileName);

        int OpenDatabaseConnection(object[] ConnectionParameters);
        int CloseDatabaseConnection();

        int CheckOrderNumber(string OderNumber, ref string[] Positions);
        int SelectOrderNumberAndPosition(string OderNumber, string Position);
        string GetCurrentOrderNumber();
        string GetCurrentPositionNumber();

        IDeviceVariant GetCurrentDeviceVariant();
    }
} // namespace DRASATOR.DlStKit.IBaseLib.Parameter
