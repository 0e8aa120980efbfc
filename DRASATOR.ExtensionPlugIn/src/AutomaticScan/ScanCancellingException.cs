/*
 * Defines an exception that cancels a scan and records whether the previous action succeeded,
 * defaulting to true. GetObjectData writes the flag under a key that the serialization constructor
 * reads back, so it survives serialization.
 */
using DRASATOR.ExtensionPlugIn.AutomaticScan;
using System;
using System.Runtime.Serialization;

namespace DRASATOR.ExtensionPlugIn.AutomaticScan
{
    [Serializable]
    public class ScanCancellingException : Exception
    {
        private bool mLastActionSucceeded = true;

        public ScanCancellingException()
        {
        }

        public ScanCancellingException(bool lastActionSucceeded)
        {
            mLastActionSucceeded = lastActionSucceeded;
        }

        public ScanCancellingException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // This key must match the one in GetObjectData, or deserialization throws.
            mLastActionSucceeded = info.GetBoolean("lastActionSucceeded");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("lastActionSucceeded", mLastActionSucceeded);
        }

        public bool LastActionSucceeded
        {
            get { return mLastActionSucceeded; }
        }
    }
}
