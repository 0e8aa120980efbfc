using System.Collections.Generic;
using System.Linq;

namespace Ixmetia.ProtocolContract
{
    /// <summary>
    /// Interface for dynamically building of high level parameters
    /// </summary>
    public interface IHighLevelCommandFactory
    {
        /// <summary>
        /// Method to create a high-level command.
        /// </summary>
        /// <typeparam name="TCommand">generic typed subclass of Command</typeparam>
        /// <param name="deviceAddress">physical address of the device in the bus</param>
        /// <param name="direction">invariant direction for a high-level command</param>
        /// <returns>typed high-level command</returns>
        TCommand CreateHighLevelCommand<TCommand>(int deviceAddress,
            IORequest direction) where TCommand: Command;

        /// <summary>
        /// Creates a high level parameter using static definitions from external classes.
        /// </summary>
        /// <typeparam name="TCommand">generic typed subclass of Command</typeparam>
        /// <returns>typed high-level command</returns>
        TCommand CreateHighLevelCommand<TCommand>() where TCommand : Command;

        /// <summary>
        /// Method to create a high-level parameter.
        /// </summary>
        /// <param name="deviceAddress">physical address of the device in the bus</param>
        /// <param name="internalIds">array of internal Ids</param>
        /// <returns>list of high-level parameters</returns>
        List<Parameter> CreateHighLevelParameters(int deviceAddress, int[] internalIds);

        /// <summary>
        /// Create a high level parameter to access device via high level commands only
        /// </summary>
        /// <param name="deviceAddress">physical address of the device</param>
        /// <param name="internalId">parameter related id (not index)</param>
        /// <returns>high-level parameter</returns>
        Parameter CreateHighLevelParameter(int deviceAddress, int internalId);
    }
}
