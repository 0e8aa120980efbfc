/*
 * Declares a logging event handler that receives the sender and the event arguments.
 */
namespace DRASATOR.LevelControlLib.Communication
{
    public delegate void LoggingEventhandler(object sender, LoggingCommandEventArgs e);
}
