/*
 * Extends the base job with what a high-level FDT transaction needs once its response arrives: a
 * list of finished callbacks, the runtime type of the sent command, and the global parameter data
 * set to pass on. HighLevelFdtRequestHandler fills these in when it builds a job and reads them
 * back when it handles the response document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRASATOR.BusinessModel.Parameter;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.ProtocolContract;

namespace DRASATOR.BusinessModel.Fdt
{
    public class FdtJob : Job
    {
        private readonly IList<Action<Command, IGlobalParameterDataSet>> mCommandFinishedDataSetCallbacks = new List<Action<Command, IGlobalParameterDataSet>>(); 
        
        public FdtJob(JobType type, string xmldoc, object obj, string description, bool showProgressBar, string requestId) 
            : base(type, xmldoc, obj, description, showProgressBar, requestId)
        {
        }

        public FdtJob(JobType type, string invokeId)
            : base(type,invokeId)
        {
        }

        public FdtJob(JobType type, string xmldoc, object obj, string description, string requestId)
            : base(type, xmldoc, obj, description, requestId)
        {
        }

        public void AddCommandFinishedCallback(Action<Command, IGlobalParameterDataSet> commandFinishedCallback)
        {
            // Duplicates are skipped by delegate equality, so registering the same method on the
            // same target twice leaves one entry that runs once.
            if(!mCommandFinishedDataSetCallbacks.Contains(commandFinishedCallback))
                mCommandFinishedDataSetCallbacks.Add(commandFinishedCallback);
        }
        

        public void AddCommandFinishedCallbacks(IEnumerable<Action<Command, IGlobalParameterDataSet>> commandFinishedCallbacks)
        {
            foreach (var finishened in commandFinishedCallbacks)
            {
                AddCommandFinishedCallback(finishened);
            }
        }

        public IEnumerable<Action<Command, IGlobalParameterDataSet>> CommandFinishedDataSetCallbacks
        {
            get { return mCommandFinishedDataSetCallbacks; }
        }

        public Type CommandType { get; set; }

        /// <summary>
        /// Declared with new, so it hides the base DataSet member; code that holds the job as a Job
        /// reads the base member instead.
        /// </summary>
        public new IGlobalParameterDataSet DataSet { get; set; }
    };
}
