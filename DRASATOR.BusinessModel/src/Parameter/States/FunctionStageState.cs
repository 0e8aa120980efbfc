/*
 * Mirrors one function stage of a descriptor as a state tree. The stage keeps its descriptor, one
 * flat list of states for its in and out parameters, and one state per sub-stage. The sub-stages
 * are built recursively, so the tree is as deep as the descriptor's. The managers use the stored
 * descriptor to look up stage dependencies, because stage states are built through the
 * parameterless base constructor and carry no MenuDescriptor.
 */
namespace DRASATOR.BusinessModel.Parameter.States
{
  using System;
  using System.Collections.Generic;
  using DRASATOR.DeviceDescription.ParameterDescriptors;

  [Serializable]
  public class FunctionStageState : State
  {
    public FunctionStageState(FunctionStageDescriptor functionStageDescriptor)
    {
      if (functionStageDescriptor == null)
      {
        throw new ArgumentNullException("functionStageDescriptor");
      }
      FunctionStageDescriptor = functionStageDescriptor;

      SubFunctionStageStates = new List<FunctionStageState>();
      InAndOutParameterStates = new List<ParameterState>();

      // Both lists must exist before these calls fill them.
      CreateInAndOutParameterStates(functionStageDescriptor);
      CreateSubFunctionStageStates(functionStageDescriptor);
    }

    private void CreateSubFunctionStageStates(FunctionStageDescriptor functionStageDescriptor)
    {
      foreach (var subFunctionStage in functionStageDescriptor.SubFunctionStages)
      {
        SubFunctionStageStates.Add(new FunctionStageState(subFunctionStage));
      }
    }

    private void CreateInAndOutParameterStates(FunctionStageDescriptor functionStageDescriptor)
    {
      // In parameters are appended before out parameters, so the list holds the in parameters
      // first. Enum descriptors get an EnumParameterState so that their items have states too;
      // every other kind gets a plain ParameterState.
      foreach (var parameterDescriptor in functionStageDescriptor.InParameter)
      {
        if (parameterDescriptor is EnumParameterDescriptor)
        {
          InAndOutParameterStates.Add(new EnumParameterState(parameterDescriptor as EnumParameterDescriptor));
        }
        else
        {
          InAndOutParameterStates.Add(new ParameterState(parameterDescriptor));
        }
      }
      foreach (var parameterDescriptor in functionStageDescriptor.OutParameter)
      {
        if (parameterDescriptor is EnumParameterDescriptor)
        {
          InAndOutParameterStates.Add(new EnumParameterState(parameterDescriptor as EnumParameterDescriptor));
        }
        else
        {
          InAndOutParameterStates.Add(new ParameterState(parameterDescriptor));
        }
      }
    }

    public FunctionStageDescriptor FunctionStageDescriptor
    {
      get;
      private set;
    }

    public List<ParameterState> InAndOutParameterStates
    {
      get;
      private set;
    }

    public List<FunctionStageState> SubFunctionStageStates
    {
      get;
      private set;
    }
  }
}
