/*
 * Wraps a function stage descriptor for remote callers and reports the internal ids of its in- and
 * out-parameters, with info-node descriptors left out. Unlike the filtering in RemoteFunction,
 * there is no visibility check and no deduplication. A parameter listed twice therefore appears
 * twice.
 */
using System;
using System.Collections.Generic;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using Ixmetia.Common.Remoting;
using Ixmetia.IDTMKitRemote.Kernel;

namespace DRASATOR.DTMLib.Remoting
{
    public class RemoteFunctionStage : RemotingObject, IFunctionStage
    {
        private readonly FunctionStageDescriptor mFunctionStageDescriptor;

        public RemoteFunctionStage(FunctionStageDescriptor functionStageDescriptor)
        {
            if (functionStageDescriptor == null)
            {
                throw new ArgumentNullException(nameof(functionStageDescriptor));
            }

            mFunctionStageDescriptor = functionStageDescriptor;
        }

        private static int[] GetInternalIdsOfParameters(IEnumerable<ParameterDescriptor> parameterDescriptors)
        {
            var intList = new List<int>();

            foreach (var parameterDescriptor in parameterDescriptors)
            {
                // The exact type comparison drops only InfoNodeParameterDescriptor itself;
                // instances of types derived from it are kept.
                if (parameterDescriptor.GetType() != typeof(InfoNodeParameterDescriptor))
                {
                    intList.Add(parameterDescriptor.DataObject.InternalId);
                }
            }

            return intList.ToArray();
        }

        /// <summary>
        /// Builds a new array on each call, in the descriptor's order.
        /// </summary>
        public int[] InParameters()
        {
            return GetInternalIdsOfParameters(mFunctionStageDescriptor.InParameter);
        }

        public int[] OutParameters()
        {
            return GetInternalIdsOfParameters(mFunctionStageDescriptor.OutParameter);
        }
    }
}
