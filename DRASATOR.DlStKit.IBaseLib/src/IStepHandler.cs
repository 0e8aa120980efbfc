using System.Windows.Forms;
using DRASATOR.DlStKit.IBaseLib.Steps;

namespace DRASATOR.DlStKit.IBaseLib
{
    /// <summary>
    /// Summary of Interface IStepHandler.
    /// </summary>
    public interface IStepHandler : IStep, IStepFunctions, IStepAttributes, IObjectFactoryUser
    {
        /// <summary>
        /// The function Add adds a new child ITest to this ITestHandler.
        /// </summary>
        IStep[] Steps { get; set; }
        /// <summary>
        /// Disabled steps are not run.
        /// </summary>
        void SetStepActivation(int StepID, StepActivation Activation);


        void AddStep(IStep step);

        /// <summary>
        /// stepOnError is the step that runs when step fails.
        /// </summary>
        void AddStep(IStep step, IStep stepOnError);
        //Diese Methode ist nur vorerst für die alten TDAs, damit sie nicht sofort neu geschrieben werden müssen.

        /// <summary>
        /// The function next increases to index to the next child
        /// with must_execute to TRUE. If there is not such test and error will returned,
        /// otherwise status_ok. The index is stored in the class clsObjHandler.
        /// </summary>
        IStep CurrentStep { get; }
        /// <summary>
        /// Next and previous move the current step and return an int code.
        /// </summary>
        int next();
        int previous();
        /// <summary>
        /// Resets the handler to its first step.
        /// </summary>
        int reinit();
    }
}
