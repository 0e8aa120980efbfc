using Ixmetia.DTMKit.XML;

namespace Ixmetia.DTMKit.Engine.Channel
{
    /// <summary>
    /// Handles the DriverOpenedEvent.
    /// </summary>
    public delegate void DriverOpenedDelegate(IOJobManager driver);
}
