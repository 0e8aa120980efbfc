/*
 * Hands out the logic of a requested interface type for either a data object or a parameter.
 * TLogic must be a reference type deriving from IBaseLogic, so callers request IParameterLogic,
 * INumberLogic, ISelectionLogic or IValidityLogic directly.
 */
using System;
using System.Collections.Generic;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.DataObjectDescriptors;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using Ixmetia.Common.Remoting;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.BusinessModel.Parameter.Logic
{
    public interface IParameterLogicFactory
    {
        TLogic GetParameterLogic<TLogic>(DataObjectDescriptor dataObjectDescriptor) where TLogic : class, IBaseLogic;
        TLogic GetParameterLogic<TLogic>(ParameterDescriptor parameterDescriptor) where TLogic : class, IBaseLogic;
    }
}
