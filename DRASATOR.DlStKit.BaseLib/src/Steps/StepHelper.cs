/*
 * Pairs a step with the step to run on error, plus a status ID that starts at -1.
 */
using DRASATOR.DlStKit.IBaseLib.Steps;

namespace DRASATOR.DlStKit.BaseLib.Steps
{
    public class StepHelper
    {
        public IStep Step = null;
        public IStep StepOnError = null;
        public int StatusID = -1;

        public StepHelper()
        {
        }

        public StepHelper(IStep Step, IStep StepOnError)
        {
            this.Step = Step;
            this.StepOnError = StepOnError;
        }
    }
}
