/*
 * Declares a logging callback that receives only the event arguments.
 */
namespace DRASATOR.LevelControlLib.Communication
{
    public delegate void LogMethodDelegate(LoggingCommandEventArgs e);
}
