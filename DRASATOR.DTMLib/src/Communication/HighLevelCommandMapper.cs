using DRASATOR.DTMLib.Drivers;
using System;
using System.Collections.Generic;
using Ixmetia.DTMKit.Trace;
using Ixmetia.ProtocolContract;

namespace DRASATOR.DTMLib.Communication
{
    /// <summary>
    /// Stores the mapping between a concrete HighLevelCommand and its executer.
    /// </summary>
    public class HighLevelCommandMapper
    {
        /// <summary>
        /// Keyed by the exact runtime type, so a subclass of a mapped command type is not found
        /// unless it is mapped itself.
        /// </summary>
        private Dictionary<Type, HighLevelCommandExecuter> mMappedDeviceCommands = new Dictionary<Type, HighLevelCommandExecuter>();

        /// <summary>
        /// Created a copy of the stored mappings and returns it as a list.
        /// </summary>
        public List<HighLevelCommandExecuter> Executers
        {
            // The list is a fresh copy, so adding to or removing from it never changes the
            // mapping.
            get { return new List<HighLevelCommandExecuter>(mMappedDeviceCommands.Values); }
        }

        /// <summary>
        /// Adds a mapping between a concrete HighLevelCommand and its Executer.
        /// </summary>
        /// <param name="highLevelCommandType">Type of HighLevelCommand to map to an executer.</param>
        /// <param name="highLevelCommandExecuter">Executer for the given HighLevelCommand type.</param>
        public void Add(Type highLevelCommandType, HighLevelCommandExecuter highLevelCommandExecuter)
        {
            // The first executer added for a type wins; later adds for the same type are silently
            // ignored rather than replacing it or throwing.
            if (!mMappedDeviceCommands.ContainsKey(highLevelCommandType))
            {
                mMappedDeviceCommands.Add(highLevelCommandType, highLevelCommandExecuter);
            }
        }

        /// <summary>
        /// Returns the Executer for a specific HighLevelCommand or, if the type is unknown, logs an error and returns null.
        /// It is always the same instance for the same HighLevelCommand type so you can keep state in the Executer.
        /// </summary>
        /// <param name="highLevelcommand">Command that needs to be executed.</param>
        public HighLevelCommandExecuter GetHighLevelCommandExecuter(Command highLevelcommand)
        {
            // Lookup uses GetType(), so a null command throws here before any logging happens.
            Type requestedType = highLevelcommand.GetType();
            if (mMappedDeviceCommands.ContainsKey(requestedType))
            {
                return mMappedDeviceCommands[requestedType];
            }

            string errorMessage = string.Format("HighLevelCommandMapper does not contain requested high level command type '{0}'! Check your Command Executer mapping creation.", requestedType);
            KitLogger.GetErrorLogger().Error(errorMessage);
            // Callers must check for null; an unmapped type is only logged, never thrown.
            return null;
        }
    }
}
