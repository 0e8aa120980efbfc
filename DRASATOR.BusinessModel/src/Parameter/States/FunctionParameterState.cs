/*
 * Holds the state of a function parameter as a list of stage states, one per top-level stage of
 * the descriptor. Each stage state builds its own sub-stages and parameter states in turn, so
 * constructing this object creates the whole stage tree.
 */
namespace DRASATOR.BusinessModel.Parameter.States
{
  using System;
  using System.Collections.Generic;
  using DRASATOR.DeviceDescription.ParameterDescriptors;

  [Serializable]
  public class FunctionParameterState : ParameterState
  {
    public FunctionParameterState(FunctionParameterDescriptor functionParameterDescriptor)
      : base(functionParameterDescriptor)
    {
      if (functionParameterDescriptor == null)
      {
        throw new ArgumentNullException("functionParameterDescriptor");
      }

      FunctionStageStates = new List<FunctionStageState>();
      CreateFunctionStageStates(functionParameterDescriptor);
    }

    private void CreateFunctionStageStates(FunctionParameterDescriptor functionParameterDescriptor)
    {
      foreach (var functionStage in functionParameterDescriptor.FunctionStages)
      {
        // The stage order follows the descriptor's FunctionStages.
        FunctionStageStates.Add(new FunctionStageState(functionStage));
      }
    }

    public List<FunctionStageState> FunctionStageStates
    {
      get;
      private set;
    }
  }
}
