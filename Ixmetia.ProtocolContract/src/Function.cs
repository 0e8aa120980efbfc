using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    [Serializable]
    [DataContract()]
    public class Function : DownloadBase
    {
        [DataMember()]
        public Parameter Func;

        [DataMember()]
        public List<Parameter> InParameters;

        [DataMember()]
        public List<Parameter> OutParameters;

        /// <summary>
        /// This property indicates the current stage of a multi stage function. It shall be ignored if the TotalNumberOfStages property
        ///  has a value of 0.
        /// </summary>
        [DataMember]
        public int CurrentStage;

        /// <summary>
        /// This property contains the total stages of a function. If this value is 0, the function is a simple function and does not have
        /// multiple stages. The CurrentStage property shall be ignored in that case. If this propertz is other than 0, one can assume
        /// that until the function reaches the last stage, it can not be assumed that a function has finished even if the return value 
        /// was OK. For the last stage, this property and the CurrentStage property will have the same value.
        /// </summary>
        [DataMember]
        public int TotalNumberOfStages;

        /// <summary>
        /// This property indicates if the multi staging function can be executed. If this flag is true and there are more stages to follow, do 
        /// not execute this function until all other functions on the command stack are processed. If this flag is true, do 
        /// not execute another function on the same device until this flag is cleared or false.
        /// </summary>
        [DataMember]
        public bool IsFunctionStageExecutionEnabled;

        /// <summary>
        /// Stage fields are not set here and stay 0, which marks a simple, single-stage function.
        /// </summary>
        public Function()
        {
            InParameters = new List<Parameter>();
            OutParameters = new List<Parameter>();
        }
    }
}
