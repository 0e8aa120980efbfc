/*
 * Abstract base of the high-level command types, holding the fields they share: device address,
 * name, error list, timing and upload settings. Subclasses add their own data members. The
 * KnownType attribute lets Parameter appear in the serialized graph.
 */
using System;
using System.Collections.Generic;

using System.Runtime.Serialization;


namespace Ixmetia.ProtocolContract
{
    [Serializable]
    [DataContract()]
    [KnownType(typeof(Parameter))]
    public abstract class Command
    {
        [DataMember()]
        public int DeviceAddress;

        [DataMember()]
        public string Name;

        [DataMember()]
        public List<Error> Errors;
        
        [DataMember()]
        public bool ResetAfterExecution;

        [DataMember()]
        public bool ShowProgress;

        [DataMember()]
        public bool ShowProgressWindow;
        
        [DataMember()]
        public int WaitAfter;

        [DataMember()]
        public List<Parameter> UploadParameters;

        [DataMember()]
        public bool DoWaitAfterReset;

        [DataMember()]
        public int WaitAfterReset;

        [DataMember()]
        public int WaitingTimeBeforeUpload;

        [DataMember()]
        public int CurrentCultureLanguageId;

        [DataMember()]
        public bool IsUploadAllAfterExecuteRequired;

        /// <summary>
        /// Both lists start empty rather than null, so callers can add errors or upload parameters
        /// without checking.
        /// </summary>
        public Command()
        {
            Errors = new List<Error>();
            UploadParameters = new List<Parameter>();
        }
    }
}
