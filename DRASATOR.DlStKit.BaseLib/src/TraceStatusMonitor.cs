/*
 * Implements IStatusMonitor without a UI by keeping step records in a list and writing progress
 * lines to System.Diagnostics.Trace. Steps are registered with addStep, and every later call finds
 * them by ID. Calls for unregistered IDs are ignored but still return 0. setStepState tracks which
 * step is current, and updateStepText uses that step when given ID -1.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using DRASATOR.DlStKit.IBaseLib.StepsAndStates;
using DRASATOR.DlStKit.IBaseLib.Steps;

namespace DRASATOR.DlStKit.BaseLib
{
    public class TraceStatusMonitor : IStatusMonitor
    {
        /// <summary>
        /// Passing this value as Progress to updateStep traces the stored text and progress without
        /// overwriting them.
        /// </summary>
        private const int Progress_UpdateAlways = -2;
        /// <summary>
        /// Sentinel ID meaning "the step currently running". It is also the value of mStepID while
        /// no step is running.
        /// </summary>
        private const int StepID_CurrentStep = -1;

        protected int mStepID = StepID_CurrentStep;

        /// <summary>
        /// Searched linearly in insertion order. Duplicate IDs are allowed, but lookups only ever
        /// reach the first match.
        /// </summary>
        List<TraceStepInfoAttribute> TaceStepInfos = new List<TraceStepInfoAttribute>();

        public TraceStatusMonitor()
        {
        }

        /// <summary>
        /// Returns 0 and sets StepAttribute when the ID is found. Otherwise it returns -1 and
        /// leaves StepAttribute untouched.
        /// </summary>
        public int getStepInfoByID(int StepID, ref TraceStepInfoAttribute StepAttribute)
        {
            int Result = -1;
            foreach (TraceStepInfoAttribute attribute in TaceStepInfos)
            {
                if (attribute.ID == StepID)
                {
                    StepAttribute = attribute;
                    Result = 0;
                    break;
                }
            }

            return Result;
        }

        /// <summary>
        /// Features is ignored and the step has no text, progress or state yet. Adding an existing
        /// ID appends an unreachable second entry.
        /// </summary>
        public int addStep(int StepID, string StepName, StepFeature[] Features)
        {
            int Result = 0;

            TraceStepInfoAttribute newStepInfo = new TraceStepInfoAttribute();
            newStepInfo.ID = StepID;
            newStepInfo.MainText = StepName;
            TaceStepInfos.Add(newStepInfo);

            return Result;
        }

        /// <summary>
        /// AutoReset is ignored, and the ID is accepted even if no step with it was added.
        /// </summary>
        public int setCurrentStep(int StepID, bool AutoReset)
        {
            int Result = 0;
            mStepID = StepID;
            return Result;
        }

        public int getCurrentStepID()
        {
            return mStepID;
        }

        /// <summary>
        /// Controls are not supported in trace output, so this does nothing and reports success.
        /// </summary>
        public int setStepControl(int StepID, System.Windows.Forms.Control stepControl)
        {
            return 0;
        }

        public int setStepResult(int StepID, StepResult Result)
        {
            int RetVal = 0;

            TraceStepInfoAttribute stepInfo = null;
            if (getStepInfoByID(StepID, ref stepInfo) == 0)
            {
                stepInfo.Result = Result;
            }

            return RetVal;
        }

        public int setStepState(int StepID, StepState State)
        {
            int RetVal = 0;

            TraceStepInfoAttribute stepInfo = null;
            if (getStepInfoByID(StepID, ref stepInfo) == 0)
            {
                stepInfo.State = State;
                // Any non-running state clears the current step, even for a different step. For
                // example, with step 3 running, setStepState(5, Done) resets mStepID to -1.
                if (stepInfo.State == StepState.Running)
                {
                    mStepID = StepID;
                }
                else
                {
                    mStepID = StepID_CurrentStep;
                }
            }

            return RetVal;
        }

        public StepState getStepState(int StepID)
        {
            StepState Result = StepState.Void;

            TraceStepInfoAttribute stepInfo = null;
            if (getStepInfoByID(StepID, ref stepInfo) == 0)
            {
                Result = stepInfo.State;
            }

            return Result;
        }

        public int updateStep(int StepID, string UserMessage, int Progress)
        {
            int RetVal = 0;

            TraceStepInfoAttribute stepInfo = null;
            if (getStepInfoByID(StepID, ref stepInfo) == 0)
            {
                // Nothing is traced unless the text or progress differs from what is stored. For
                // example, with "Copy"/40 stored, ("Copy", 40) is silent, while ("Copy", 50)
                // stores 50 and traces it.
                if ((stepInfo.SubText != UserMessage) || (stepInfo.Progress != Progress))
                {
                    if (Progress != Progress_UpdateAlways)
                    {
                        stepInfo.SubText = UserMessage;
                        stepInfo.Progress = Progress;
                    }
                    // Uses the stored values, so with Progress_UpdateAlways the existing text and
                    // percentage are reported. This produces, for example, "Load: -Copy- (40 %)".
                    string TraceMessage = String.Format("{0}: -{1}- ({2} %)", stepInfo.MainText, stepInfo.SubText, stepInfo.Progress);
                    Trace.WriteLine(TraceMessage);
                }
            }

            return RetVal;
        }

        public int updateStepText(int StepID, string Text, StepFeature Feature)
        {
            int RetVal = 0;

            bool PerformUpdate = false;

            TraceStepInfoAttribute stepInfo = null;
            // If no step is running, mStepID is itself -1, so the lookup fails unless a step was
            // registered with ID -1.
            if (StepID == StepID_CurrentStep)
            {
                StepID = mStepID;
            }
            if (getStepInfoByID(StepID, ref stepInfo) == 0)
            {
                // Features other than SubText and HelpText leave the step unchanged.
                switch (Feature)
                {
                    case StepFeature.SubText:
                        stepInfo.SubText = Text;
                        break;

                    case StepFeature.HelpText:
                        stepInfo.HelpText = Text;
                        break;
                }

                if (PerformUpdate == true)
                {
                    updateStep(StepID, "", Progress_UpdateAlways);
                }

            }

            return RetVal;
        }
    }
}
