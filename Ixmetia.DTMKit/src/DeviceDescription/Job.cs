using System;

namespace Ixmetia.DTMKit.DeviceDescription
{
    /// <summary>
    /// One transfer queued in the RequestManager: its FDT request document, the object it is
    /// about (a ParameterValue or DeviceFunction) and the request it belongs to.
    /// </summary>
    public class Job
    {
        public enum JobType
        {
            Up,
            Down,
            ExecuteFunction,
            HighLevelCommand,
            HmiOpenGui,
            UploadReadCyclical,
            UploadStatusWords
        }

        /// <summary>Id of this job's FDT transaction; a new GUID unless the caller gives one.</summary>
        public string invokeId;
        public string xmldoc;

        public Job(JobType type, string invokeId)
        {
            Type = type;
            this.invokeId = invokeId;
            ShowProgressBar = true;
            RequestId = invokeId;
        }

        public Job(JobType type, string xmldoc, object obj, string description, string requestId)
            : this(type, xmldoc, obj, description, true, requestId)
        {
        }

        public Job(JobType type, string xmldoc, object obj, string description, bool showProgressBar, string requestId)
            : this(type, Guid.NewGuid().ToString())
        {
            this.xmldoc = xmldoc;
            Object = obj;
            Description = description;
            ShowProgressBar = showProgressBar;
            RequestId = requestId;
        }

        public JobType Type { get; set; }
        public string InvokeId => invokeId;
        public object Object { get; set; }
        public object CustomObject { get; set; }
        /// <summary>Data set the job reads into or writes from.</summary>
        public ParameterDataSet DataSet { get; set; }
        public string Description { get; set; }
        public bool ShowProgressBar { get; set; }
        public bool HighPriority { get; set; }
        public bool Failed { get; set; }
        public string RequestId { get; set; }
        /// <summary>Job reported finished, with this job's response, right after this job.</summary>
        public Job SubJob { get; set; }

        /// <summary>Called with the reply when a high level command of this job has finished.</summary>
        public System.Collections.Generic.List<Ixmetia.ProtocolContract.ICommandFinished> CommandFinishedCallbacks { get; } = new System.Collections.Generic.List<Ixmetia.ProtocolContract.ICommandFinished>();

        public void AddCommandFinishedCallback(Ixmetia.ProtocolContract.ICommandFinished callback) => CommandFinishedCallbacks.Add(callback);
    }
}
