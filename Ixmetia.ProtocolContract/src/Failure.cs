using System;
using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    /// <summary>
    /// One failure record read from the device. The DateTime fields default to DateTime.MinValue
    /// when they are not filled.
    /// </summary>
    [Serializable]
    [DataContract()]
    public class Failure
    {
        /// <summary>
        /// Unique ID of failure
        /// </summary>
        [DataMember()]
        public int Id;

        /// <summary>
        /// Status of the failure (occured, acknowledged or cleared)
        /// </summary>
        [DataMember()]
        public State Status;

        /// <summary>
        /// Time when failure occured
        /// </summary>
        [DataMember()]
        public DateTime Occured;

        /// <summary>
        /// Time when failure was acknowledged by user
        /// </summary>
        [DataMember()]
        public DateTime Acknowledged;

        /// <summary>
        /// Time when failure isn't pending anymore
        /// </summary>
        [DataMember()]
        public DateTime Cleared;

        /// <summary>
        /// how many times occured
        /// </summary>
        [DataMember()]
        public UInt64 Count;

        /// <summary>
        /// Total run hours at time when failure occured
        /// </summary>
        [DataMember]
        public Nullable<double> OccuredHours;

        /// <summary>
        /// Total run hours at time when failure was acknowledged
        /// </summary>
        [DataMember]
        public Nullable<double> AcknowledgedHours;

        /// <summary>
        /// Total run hours at time when failure was cleared
        /// </summary>
        [DataMember]
        public Nullable<double> ClearedHours;

        /// <summary>
        /// Constructor
        /// </summary>
        public Failure()
        { }

        /// <summary>
        /// Failure state
        /// </summary>
        [Serializable]
        [DataContract()]
        public enum State
        {
            /// <summary>
            /// Notpending is the first member and so the default for a new Failure. Reordering the
            /// members changes the stored numeric values.
            /// </summary>
            [EnumMember()]
            Notpending,
            [EnumMember()]
            Occured,
            [EnumMember()]
            Acknowledged,
            [EnumMember()]
            Cleared
        }
    }
}
