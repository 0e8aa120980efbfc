/*
 * Pairs a Command with a dictionary of completion callbacks keyed by Type, where each callback
 * receives the command and an IGlobalParameterDataSet.
 */
using System;
using System.Collections.Generic;
using DRASATOR.BusinessModel.Parameter;
using Ixmetia.ProtocolContract;

namespace DRASATOR.DTMLib.Communication.CyclicUpdateManager
{
    public class CommandEntry
    {
        public CommandEntry(Command command)
        {
            Command = command;
            // Starts with an empty map, so callbacks can be added without a null check.
            FinishedCallbackByViewType = new Dictionary<Type, Action<Command, IGlobalParameterDataSet>>();
        }

        /// <summary>
        /// Keeps the caller's dictionary by reference, so later changes by the caller show through
        /// here; passing null leaves the property null.
        /// </summary>
        public CommandEntry(Command command, Dictionary<Type, Action<Command, IGlobalParameterDataSet>> finishedCallbackByViewType)
        {
            Command = command;
            FinishedCallbackByViewType = finishedCallbackByViewType;
        }

        public Command Command { get; private set; }

        public Dictionary<Type, Action<Command, IGlobalParameterDataSet>> FinishedCallbackByViewType { get; private set; }
    }
}
