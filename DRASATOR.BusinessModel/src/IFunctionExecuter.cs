/*
 * Contract for running a device function described by a FunctionParameterDescriptor against a
 * parameter data set, either whole or one stage at a time. It also covers uploading the in and out
 * parameters of a stage. Every method takes a ProgressDisplay, returns a bool, and accepts
 * optional callbacks of a Command and the data set that default to null.
 */
using System;
using System.Collections.Generic;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using Ixmetia.ProtocolContract;

namespace DRASATOR.BusinessModel
{
  public interface IFunctionExecuter
  {
    bool ExecuteFunction(FunctionParameterDescriptor functionParameterDescriptor,
        IParameterDataSet parameterDataSet,
        ProgressDisplay progressDisplay, IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks = null);

    bool ExecuteFunctionStage(FunctionParameterDescriptor functionParameterDescriptor, int currentStageNumber, IParameterDataSet parameterDataSet,
        ProgressDisplay progressDisplay, IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks = null);

    /// <summary>
    /// Takes the data objects to download as an explicit list, alongside the same stage arguments
    /// as ExecuteFunctionStage.
    /// </summary>
    bool ExecuteFunctionStageWithoutUploadingDependencies(IEnumerable<DataObjectDescriptor> downloadDataObjects,
      FunctionParameterDescriptor functionParameterDescriptor, int currentStageNumber, IParameterDataSet parameterDataSet,
        ProgressDisplay progressDisplay, IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks = null);

    bool UploadInParameters(FunctionStageDescriptor functionStage, IParameterDataSet parameterDataSet, ProgressDisplay progressDisplay, IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks = null);

    bool UploadOutParameters(FunctionStageDescriptor functionStage, IParameterDataSet parameterDataSet, ProgressDisplay progressDisplay, IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks = null);
  }
}
