using DRASATOR.DTMLib.Communication;

namespace DRASATOR.LevelControlLib.Communication
{
    /// <summary>
    /// Represents the invokable method for the After IO executed event handler.
    /// </summary>
    public delegate void AfterIOExecutedDelegate(
        object sender,
        AfterIOExecutedEventArgs e);
}
