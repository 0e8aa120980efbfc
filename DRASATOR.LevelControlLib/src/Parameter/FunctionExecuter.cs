/*
 * Runs a device function online, one stage at a time, driven by events. Construction starts the
 * first step: if the kernel parameters have an online manager, the inputs of stage 0 are collected
 * and downloaded. When the download finishes, a device command is sent to execute that stage or
 * the whole function. When the command's executed event fires, the code either moves to the next
 * stage and downloads its inputs, or, after the last stage, starts a reset and/or an upload.
 * mCurrentStageNumber and mDownloadParms are shared across these callbacks, and each handler
 * unsubscribes itself so that each download or command moves the sequence forward only once.
 */
using System;
using System.Collections;

using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.BusinessModel.Fdt.XML;

using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Localisation;

namespace DRASATOR.LevelControlLib.Parameter
{
    public class FunctionExecuter
    {
        private ParameterDataSet mOnlineDataset;
        private Ixmetia.DTMKit.DeviceDescription.Parameter mFunction;
        private Ixmetia.DTMKit.DeviceDescription.OnlineManager mOnlineManager;
        /// <summary>
        /// Starts as an empty list and is replaced by GetDownloadParms for each stage. It is
        /// cleared once that stage's download has finished.
        /// </summary>
        private ArrayList mDownloadParms = new ArrayList();
        private Kernel mKernel;
        private Ixmetia.DTMKit.DTMBObase mBO;
        /// <summary>
        /// Zero-based index into mFunction.FunctionStages. It starts at 0 and only grows, one step
        /// per executed stage.
        /// </summary>
        private int mCurrentStageNumber;

        /// <summary>
        /// Everything happens from inside the constructor. If there is no online manager, or stage
        /// 0 yields no parameters, no download or command starts.
        /// </summary>
        public FunctionExecuter(Ixmetia.DTMKit.DTMBObase bo, ParameterDataSet ds, Ixmetia.DTMKit.DeviceDescription.Parameter function, ArrayList parameterList)
        {
			mOnlineDataset = ds;
            mBO = bo;
            mKernel = mBO.Kernel as Kernel;
            mFunction = function;
            Ixmetia.DTMKit.DeviceDescription.OnlineManager om = (mBO.Kernel.Configuration.Parameters as Ixmetia.DTMKit.DeviceDescription.Parameters).OnlineManager;
            if(om != null)
			{
				mOnlineManager = om; 
				mDownloadParms = GetDownloadParms();
				// An empty list means GetDownloadParms has already reported the error, so the
				// chain stops here.
				if(mDownloadParms.Count > 0)
				{
					DownloadFunctionParameters();
				}
			}
        }

        /// <summary>
        /// For an enabled stage, only the inputs whose dependency matches the online data set are
        /// taken. For a disabled stage, all inputs are taken. If nothing is collected, the error is
        /// reported and an empty list is still returned.
        /// </summary>
        private ArrayList GetDownloadParms()
        {
            ArrayList dlParms = new ArrayList();
            if (CurrentStage.IsEnabled)
            {
                foreach (Ixmetia.DTMKit.DeviceDescription.Parameter funcParam in CurrentStage.FunctionInputParameters)
                {
                    if (funcParam.Dependency.CompareDependencyValue(mOnlineDataset))
                        dlParms.Add(funcParam);
                }
            }
            else
            {
                foreach (Ixmetia.DTMKit.DeviceDescription.Parameter funcParam in CurrentStage.FunctionInputParameters)
                {
                    dlParms.Add(funcParam);
                }
            }

            if (dlParms.Count == 0)
            {
                mBO.Kernel.OnError("Error on executing function: " + mFunction.Name + ".Function parameters not available!");
            }

            return dlParms;
        }

        /// <summary>
        /// Throws if the entry at mCurrentStageNumber is not a FunctionStage.
        /// </summary>
        private Ixmetia.DTMKit.DeviceDescription.FunctionStage CurrentStage
        {
            get
            {
                Ixmetia.DTMKit.DeviceDescription.FunctionStage stage = mFunction.FunctionStages[mCurrentStageNumber] as Ixmetia.DTMKit.DeviceDescription.FunctionStage;
                if (stage == null)
                {
                    throw new Exception("Current stage number '" + mCurrentStageNumber.ToString() + "'doesn´t exist in ArrayList 'FunctionStages'");
                }
                return stage;
            }
        }	
		
        private void DownloadFunctionParameters()
		{
			// The finish handler is attached before Download is started, so the completion of this
			// download reaches OnFunctionParametersDownloadFinished.
			mOnlineManager.UpDownloadFinishedEvent +=new Ixmetia.DTMKit.DeviceDescription.OnlineManager.UpDownloadFinishedDelegate(OnFunctionParametersDownloadFinished);
			// Each download gets a fresh GUID string as its identifier, and the collected stage
			// inputs are written using the online data set.
			mOnlineManager.Download(Guid.NewGuid().ToString(), mDownloadParms, mOnlineDataset, false, false, true, false);		
		}

        /// <summary>
        /// Detaches itself first, so a later download does not trigger this stage again. Then it
        /// clears the list and picks stage execution or whole-function execution from the stage's
        /// IsEnabled flag.
        /// </summary>
        private void OnFunctionParametersDownloadFinished(object sender, Ixmetia.DTMKit.DeviceDescription.UpDownloadFinishedEventArgs e)
		{
			mOnlineManager.UpDownloadFinishedEvent -=new Ixmetia.DTMKit.DeviceDescription.OnlineManager.UpDownloadFinishedDelegate(OnFunctionParametersDownloadFinished);
			mDownloadParms.Clear();
			if(CurrentStage.IsEnabled)
			{
				Execute(FunctionCodes.EXECUTE_FUNCTION_STAGE);
			}
			else
			{
				Execute(FunctionCodes.EXECUTE_FUNCTION);
			}			
		}

        /// <summary>
        /// The frame is the slot address followed by ";", and for stage execution the stage number
        /// is also added. For example, slot 42 and stage 1 give "42;1;". If the online manager is
        /// not the expected OnlineManager type, no command is sent and the chain ends.
        /// </summary>
        private void Execute(FunctionCodes functionCode)
        {
            DeviceFunction func = new DeviceFunction(functionCode, mBO.Kernel.XMLManager);
			
			func.Frame = mFunction.SlotAddress.ToString() + ";";
			if (functionCode == FunctionCodes.EXECUTE_FUNCTION_STAGE)
			{
				func.Frame += mCurrentStageNumber.ToString() + ";"; 
			}
            func.ExecutedEvent += new Ixmetia.DTMKit.DeviceDescription.DeviceFunction.ExecutedDelegate(OnFunctionExecuted);				

            OnlineManager oManager = mOnlineManager as OnlineManager;
            if (oManager != null)
            {
                // Uses the function's own device address.
                oManager.Command(mKernel.Addresses[mFunction.DeviceAddressIndex].UserId, func, "Execute function or function stage");
            }
        }

        /// <summary>
        /// Detaches itself so each command advances the sequence once. The last stage is the one at
        /// index Count - 1.
        /// </summary>
        private void OnFunctionExecuted(Ixmetia.DTMKit.DeviceDescription.DeviceFunction _func)
        {
            _func.ExecutedEvent -= new Ixmetia.DTMKit.DeviceDescription.DeviceFunction.ExecutedDelegate(OnFunctionExecuted);   
            // When a stage other than the last finishes, the stage number is increased and the
            // next stage's download is started.
            if (mCurrentStageNumber == mFunction.FunctionStages.Count - 1)
            {
                OnlineManager oManager = mOnlineManager as OnlineManager;

                if (oManager != null)
                {
                    bool isManOnDoingUploadAfterReset = false;

                    // If a reset is requested, the upload flag is handed to ExecuteReset and the
                    // flag below stops a second, separate upload.
                    if (mFunction.ResetAfterExecute || mFunction.ResetAfterChange)
                    {
                        isManOnDoingUploadAfterReset = true;
                        oManager.ExecuteReset(mFunction.DoUploadAfterFunctionExecuted, mOnlineDataset, mFunction.DeviceAddressIndex, null);
                    }
                    if (mFunction.DoUploadAfterFunctionExecuted && !isManOnDoingUploadAfterReset)
                    {
                        // Takes the complete parameter list from the Views of the kernel's
                        // parameter manager and queues its upload after the last job.
                        ArrayList uploadWhat = ((Parameters)mBO.Kernel.Configuration.Parameters).Manager.Views.AllParameters;
                        //upload of all parameters
                        oManager.DoUploadAfterLastJobFinished(uploadWhat, mOnlineDataset);
                    }
                }
            }
            else
            {
                // Moves to the next stage and downloads its inputs. An empty list ends the chain
                // at this point.
                mCurrentStageNumber++;
                mDownloadParms = GetDownloadParms();
                if (mDownloadParms.Count > 0)
                {
                    DownloadFunctionParameters();
                }
            }
        }    
    }
}
