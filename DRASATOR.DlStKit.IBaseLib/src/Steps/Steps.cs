using System;
using System.Windows.Forms;

namespace DRASATOR.DlStKit.IBaseLib.Steps
{
    /// <summary>
    /// This enum defines the features of a test communicated to the
    /// StatusMonitorTarget in order to give a user feedback about the available
    /// features.
    /// </summary>
    public enum StepFeature
    {
        /// <summary>
        /// Each feature is one display slot that addStep says a step uses.
        /// </summary>
        Default = 0,                        //Defaultmessage, e.g. Testing device XYZ
        MainText = 1,                       //display MainText
        SubText = 2,                        //display SubText
        HelpText = 3,                       //shows short Help
        ProgressBar = 4,                    //indicate progress of current test
        StateIcon = 5,                      //indicates state running, paused, cancelled ...
        ResultIcon = 6,                     //indicates Residulk OK, FAIL, ERROR, ...
        StateAndResultIcon = 7,             //indicates state and result
        ExtendedMessage = 8,                //shows a exended result
        Image = 9,                          //indicates a path to an image, which should be shown
        UserControl = 10                    //indicates a user defined Windows Form Control
    }

    public enum StepState
    {
        /// <summary>
        /// Void is zero, the state before anything is set.
        /// </summary>
        Void = 0,
        Idle = 1,
        Running = 2,
        Paused = 3,
        Finished = 4,
        Cancelled = 5,
        Skipped = 6,
        CleanedUp = 7,
        Invalid = 8,
        /// <summary>
        /// UserInput marks a step waiting for the operator.
        /// </summary>
        UserInput = 9
    }

    public enum StepActivation
    {
        /// <summary>
        /// Active is zero, so steps run by default.
        /// </summary>
        Active = 0,
        Disabled = 1
    }

    public interface IStepAttributes
    {
        //important ID, which has to be unique!
        //Set this I to GeneralError, when there is a globally problem!
        int ID { get; set; }

        //MainText indicates the name of a step or scenario.
        string MainText { get; set; }

        //SubText indicates a subject of a step, like "Diagnose E2PROM x168" and is closely
        //related to the MainText.
        string SubText { get; set; }

        //ExtendedText indicates a detailed message for view to the client or in the log file
        string ExtendedText { get; set; }

        //HelpText indicates a very short information for platform users, e.g.
        //abfrage1 --> "Frage wird auf dem Bildschirm am Prüfplatz angezeigt oder über lautsprecher abgespielt"
        string HelpText { get; set; }

        //ImagePath indicates the path to an bitmap file, which should be shown
        //on the platform dependent state display
        string ImagePath { get; set; }

        //this member is used to attach a user control to a StepHandler,
        //which should be displayed instead of the the other information
        //like MainText, etc. By the use of this field an enterprise specific
        //adaption of a status display can be done, e.g. to display
        //a windows form with a vu-meter control and stuff on it.
        Control AdditionalControl { get; set; }

        //Progress indicates a value between 0 and 100 for an ProgressBar
        int Progress { get; set; }

        //Activation indicates, if a step should be executed (Active) or not (Disabled).
        StepActivation Activation { get; set; }

        //State indicates current action, like running, cancelled, paused, not considered, ...
        StepState State { get; set; }

        //Result indicates, if the current action was successful or not.
        StepResult Result { get; set; }

        //appilcation specific result info
        int ApplicationSpecificResult { get; set; }

        //This field can be used to add additional information to a step, which is
        //definitely specific for a particular application or plant.
        object ApplicationSpecificData { get; set; }
    }

    /// <summary>
    /// Visible hides a step; Skip shows it greyed out and does not run it.
    /// </summary>
    public interface IStepAttributes2 : IStepAttributes
    {
        //set this value to true in case this step shouldn't be displayed
        bool Visible { get; set; }
        //set this value to true if this step shouldn't be executed (graying out)
        bool Skip { get; set; }
        /// <summary>
        /// Extra text about this step instance.
        /// </summary>
        string InstanceInfo { get; set; }
    }

    public interface IStepFunctions
    {
        /// <summary>
        /// The order is init, run, then cleanup; stop and pause take a reason or a type code.
        /// </summary>
        int init();
        int run();
        int stop(int iReason);
        int pause(int iType);
        int cleanup();
    }

    public interface IStepFunctions2 : IStepFunctions
    {
        /// <summary>
        /// Hooks run before and after each main function.
        /// </summary>
        int beforeInit();
        int afterInit();
        int beforeRun();
        int afterRun();
        int beforeCleanup();
        int afterCleanup();
    }


    /// <summary>
    /// Duration covers Begin to End; WaitingForUserInput covers WaitBegin to WaitEnd.
    /// </summary>
    public interface IStepRunStatitistics
    {
        //contains the time, when the step was started
        DateTime Begin { get; set; }

        //contains the time, when the step was finished
        DateTime End { get; set; }

        //contains the time, the whole step was executed (including waiting for user inputs)
        TimeSpan Duration { get; set; }

        //contains the time, when the user input was requested
        DateTime WaitBegin { get; set; }

        //contains the time, when the user confirmed the user input request
        DateTime WaitEnd { get; set; }

        //contains the time, the whole step was executed (including waiting for user inputs)
        TimeSpan WaitingForUserInput { get; set; }

        //indicates whether the step has required an user input or not
        bool UserInputRequired { get; set; }

        //indicated whether the step has to be ignored, in case no user input was required
        bool Ignore { get; set; }
    }

    /// <summary>
    /// Debug switches choose which parameters, results and activation are shown.
    /// </summary>
    public interface IDebugMode
    {
        bool DebugActive { get; set; }
        bool DisplayParameter { get; set; }
        System.Collections.Generic.List<DRASATOR.DlStKit.IBaseLib.Parameter.IParameterObject> ListOfDisplayParameter { get; set; }
		bool DisplayResult { get; set; }
        bool DisplayActivation { get; set; }
    }

    /// <summary>
    /// A step: its attributes and its functions, as IStep2 and IStepHandler extend it.
    /// </summary>
    public interface IStep : IStepAttributes, IStepFunctions
    {
    }

    /// <summary>
    /// Summary of IStep2.
    /// </summary>
    public interface IStep2 : IStep, IStepAttributes, IObjectFactoryUser, IDebugMode, IStepFunctions2, IStepFunctions
    {
        //parent step --> required to chain sequential steps
        IStep Parent
        {
            // Parent links steps so they can be chained in order.
            get;
            set;
        }
    }

}
