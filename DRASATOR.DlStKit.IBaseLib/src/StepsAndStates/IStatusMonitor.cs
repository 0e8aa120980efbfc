using DRASATOR.DlStKit.IBaseLib.Steps;
using System.Windows.Forms;


namespace DRASATOR.DlStKit.IBaseLib.StepsAndStates
{
    public enum ISM_StepID
    {
        /// <summary>
        /// Negative IDs name steps relative to the current step, so real step IDs stay apart from
        /// these.
        /// </summary>
        Current = -1,
        Parent = -2,
        FirstChild = -3,
        Sibling = -4,
        LastChild = -5,
        Any = -6
    }


    public enum ISM_Progress
    {
        /// <summary>
        /// Negative values are commands, so they cannot clash with a progress value of 0 to 100.
        /// </summary>
        AutoProgress_Start = -1,
        AutoProgress_Stop = -2,
        Progress_Show = -3,
        Progress_Hide = -4
    }

    /// <summary>
    /// The interface IStatusMonitor is used to give all step handler the ability to display
    /// optional information to the user. The appearance of such information is strongly
    /// dependent on the used project. The idea behind the StatusMonitor is following:
    /// 1. Each test project should content its own user interface, including windows,
    /// progress bars, mini pictures, soft keys, etc.
    /// 2. All test programs are written in a project independent way using delivered
    /// step handlers.
    /// 3. Everything a step handler has to display to the user is done via the IStatusMonitor
    /// interface.
    /// 4. The IStatusMonitor interface abstracts such information into feature, like
    /// ProgressBar, MainText, HelpText.
    /// 5. A concrete implementation of IStatusMonitor takes the abstract features and
    /// decides how to display the information.
    /// </summary>
    public interface IStatusMonitor
    {
        //with the function addStep new steps can be added
        int addStep(int StepID, string StepName, StepFeature[] Features);
        //if there is the request to execute a step, this function can be used to
        //mark a specific step as current. The AutoReset parameter means, that the
        //step will automatically changed on the next call of updateStep.
        //In case of AutoReset==FALSE, the status monitor should use the parent's step id.
        int setCurrentStep(int StepID, bool AutoReset);

        //returns the ID of the current step (see: setCurrentStep ! )
        int getCurrentStepID();

        //sets the progress and the sub text for a specified step
        int updateStep(int StepID, string UserMessage, int Progress);

        /// <summary>
        /// Feature chooses which text field Text replaces.
        /// </summary>
        int updateStepText(int StepID, string Text, StepFeature Feature);
        int setStepResult(int StepID, StepResult Result);
        int setStepState(int StepID, StepState State);
        /// <summary>
        /// Shows a control for this step in place of its texts.
        /// </summary>
        int setStepControl(int StepID, Control stepControl);
        StepState getStepState(int StepID);
    }


     /// <summary>
     /// Summary of IStatusMonitor2.
     /// </summary>
     public interface IStatusMonitor2
     {
         //with the function addStep new steps can be added
        int addStep(int StepIdParent, int StepIDChild, string StepName, StepFeature[] Features);
     }

}
