using System;
using System.Collections;

using Ixmetia.Common.Localization;

namespace DRASATOR.DTMLib.Parameter
{
    /// <summary>
    /// Stores all Failures that are available for one device type.
    /// </summary>
    public class FailuresManager
    {
        #region members
        /// <summary>
        /// Key -First sub device index
        /// Value - Second Level:
        ///    Key - Failure ID
        ///    Value - Failure
        /// </summary>
        private Hashtable mSubdevices = new Hashtable();
        /// <summary>
        /// Message ID = base + MessageID - 1; e.g. MessageID 5 gives 1073741828. GetFailureConfigID
        /// applies the inverse.
        /// </summary>
        public const int CONST_MESSAGE_ID_BASE = 1073741824; //BaseNumber to calculate the MessageID with the IDs
        private bool mHasOldFormat = false;
        #endregion

        #region properties
        public bool HasOldFormat
        {
          get{return mHasOldFormat;}
          set{mHasOldFormat = value;}
        }
        #endregion

        /// <summary>
        /// adds a failure config entry to the failures manager, l is the layer, to which the failure config enty applies
        /// </summary>
        /// <param name="subdeviceIndex">Index of the sub device that represents a layer. Oftentimes 0 represents the principal layer</param>
        /// <param name="failureId"></param>
        /// <param name="failureConfigEntry"></param>
        /// <returns>returns a value indicatting whether the failure entry was added (TRUE) or not (FALSE)</returns>
        public bool AddFailureConfigEntry(int subdeviceIndex, string failureId, FailureConfigEntry failureConfigEntry)
        {
            Hashtable subdevice = null;
            if (mSubdevices.ContainsKey(subdeviceIndex))
            {
                subdevice = (Hashtable)mSubdevices[subdeviceIndex];
            }
            else
            {
                subdevice = new Hashtable();
                mSubdevices.Add(subdeviceIndex, subdevice);
            }

            if (!subdevice.ContainsKey(failureId))
            {
                subdevice.Add(failureId, failureConfigEntry);
                return true;
            }
            return false;
        }
        /// <summary>
        /// returns all Failures which are available in this FailureManagers Layer with the given subdevice index
        /// </summary>
        /// <param name="subdeviceIndex">Index of the sub device that represents a layer. Oftentimes 0 represents the principal layer</param>
        /// <returns></returns>
        public FailureConfigEntry[] GetFailureConfigEntries(int subdeviceIndex)
        {
            if (mSubdevices.ContainsKey(subdeviceIndex))
            {
                Hashtable subdevice = (Hashtable)mSubdevices[subdeviceIndex];
                if (subdevice.Count > 0)
                {
                    ArrayList failureConfigEntries = new ArrayList(((Hashtable)mSubdevices[subdeviceIndex]).Values);
                    return (FailureConfigEntry[])failureConfigEntries.ToArray(typeof(FailureConfigEntry));
                }
            }
            return new FailureConfigEntry[0];
        }
        /// <summary>
        /// returns the failureconfigentry with the mathcing subdeviceindex and failureID
        /// </summary>
        /// <param name="subdeviceIndex">Index of the sub device that represents a layer. Oftentimes 0 represents the principal layer</param>
        /// <param name="failureId">The ID of a Failure that is to be retrieved</param>
        /// <returns></returns>
        public FailureConfigEntry GetFailureConfigEntry(int subdeviceIndex, string failureId)
        {
            if (mSubdevices.ContainsKey(subdeviceIndex))
            {
                Hashtable subdevice = (Hashtable)mSubdevices[subdeviceIndex];
                if (subdevice.ContainsKey(failureId))
                {
                    return (FailureConfigEntry)subdevice[failureId];
                }
            }
            return null;
        }
      /// <summary>
      /// Retrieves a messageID Based on the Given subdeviceIndex and failure id. this messageID is the internal ID build out of the failure id
      /// </summary>
      /// <param name="subdeviceIndex"></param>
      /// <param name="failureId"></param>
      /// <returns>long value: if successful  the return value is greater than zero, if not the return value is -1</returns>
        public long GetMessageID(int subdeviceIndex, string failureId)
        {
            FailureConfigEntry failureConfigEntry = GetFailureConfigEntry(subdeviceIndex, failureId);
            if (failureConfigEntry != null)
            {
                return CONST_MESSAGE_ID_BASE + failureConfigEntry.MessageID - 1;
            }
            return -1;
        }
        /// <summary>
        /// retrieves the failure Config ID
        /// </summary>
        /// <param name="subdeviceIndex"></param>
        /// <param name="messageID"></param>
        /// <returns></returns>
        public string GetFailureConfigID(int subdeviceIndex, long messageID)
        {
            if (mSubdevices.ContainsKey(subdeviceIndex))
            {
                Hashtable failureConfig = (Hashtable)mSubdevices[subdeviceIndex];
                if (failureConfig.Count > 0)
                {
                    foreach (string failureID in failureConfig.Keys)
                    {
                        FailureConfigEntry failure = (FailureConfigEntry)failureConfig[failureID];
                        if (failure != null)
                        {
                            // Inverse of GetMessageID: base + 4 maps back to MessageID 5.
                            if ( failure.MessageID == (messageID -  CONST_MESSAGE_ID_BASE + 1) )
                            {
                                return failureID;
                            }
                        }
                    }
                }
            }
            return "";
        }
       /// <summary>
       /// returns the number of failures on a sepecific subdevice element
       /// </summary>
       /// <param name="subdeviceIndex"></param>
       /// <returns></returns>
        public int GetNumberOfFailures(int subdeviceIndex)
        {
            if (mSubdevices.ContainsKey(subdeviceIndex))
            {
                return ((Hashtable)mSubdevices[subdeviceIndex]).Count;
            }
            return 0;
        }
    }
    /// <summary>
    /// an Entry of Failure data that is retrieved from the config XML.
    /// </summary>
    public class FailureConfigEntry
    {
        #region members
        private string mId = "";
        private long mMessageID = -1;
        private Label mMessageText;
        private short mPriority;
        private TrafficLightSettingsEnum mTrafficLight = TrafficLightSettingsEnum.TLE_GREEN;
        private bool mFailureHold = true;
        private FailureFunctionEnum mFunction;
        private ushort mPumpsOn;
        private ushort mPumpsOff;
        private byte mShutDown;
        private bool mIsEnabledForThisSubdevice = true;
       #endregion

        /// <summary>
        /// constructor..
        /// </summary>
        public FailureConfigEntry()
        { 
        }

        /// <summary>
        /// The enabled flag is not a constructor argument and stays true.
        /// </summary>
        public FailureConfigEntry(string id, long messsageID, Label messageText, short priority, TrafficLightSettingsEnum trafficLight, bool failureHold, FailureFunctionEnum function, ushort pumpsOn, ushort pumpsOff, byte shutDown)
        {
            mId = id;
            mMessageID = messsageID;
            mMessageText = messageText;
            mPriority = priority;
            mTrafficLight = trafficLight;
            mFailureHold = failureHold;
            mFunction = function;
            mPumpsOn = pumpsOn;
            mPumpsOff = pumpsOff;
            mShutDown = shutDown;
        }
        #region properties
        public string Id
        {
            get { return mId; }
            set { mId = value; }
        }
        public long MessageID
        {
            get { return mMessageID; }
            set { mMessageID = value; }
        }
        public Label MessageText
        {
            get { return mMessageText; }
            set { mMessageText = value; }
        }
        public short Priority
        {
            get { return mPriority; }
            set { mPriority = value; }
        }
        public TrafficLightSettingsEnum TrafficLight
        {
            get { return mTrafficLight; }
            set { mTrafficLight = value; }
        }
        public ushort PumpsOn
        {
            get { return mPumpsOn; }
            set { mPumpsOn = value; }
        }
        public ushort PumpsOff
        {
            get { return mPumpsOff; }
            set { mPumpsOff = value; }
        }
        public byte ShutDown
        {
            get { return mShutDown; }
            set { mShutDown = value; }
        }
        public bool FailureHold
        {
            get { return mFailureHold; }
            set{ mFailureHold = value; }
        }
        public FailureFunctionEnum Function
        {
            get { return mFunction; }
            set { mFunction = value; }
        }
        public bool IsEnabledForThisSubdevice
        {
            get { return mIsEnabledForThisSubdevice; }
            set { mIsEnabledForThisSubdevice = value; }
        }
        #endregion
    }     
}
