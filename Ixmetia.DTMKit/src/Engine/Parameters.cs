using System;
using Ixmetia.DTMKit.Util;
using Ixmetia.DTMKit.ErrorHandling;

namespace Ixmetia.DTMKit.Engine
{
    /// <summary>
    /// Represents the device parameters.
    /// </summary>
    /// <remarks>
    /// This is the base class for device parameters. They must be serialized and
    /// exposed through the Compact interface of the BO. To accomplish this the
    /// device should derive its DataSet class from this base. If this is not done
    /// then the device is at liberty to implement the Parameter interface itself.
    /// The base User implementation shows the Parameter attributes support.
    /// </remarks>
    public class Parameters : Handler
    {
        /// <summary>
        /// Name of the tag used in serialization of this entity
        /// </summary>
        public const string Tag = "tag";
        /// <summary>
        /// Starts as ValidModified, so the first OnSave moves it to Default.
        /// </summary>
        private Ixmetia.DTMKit.FDT.DataSetState mDSState;
        private Ixmetia.DTMKit.FDT.StorageState mSTState;
        /// <summary>
        /// Nesting depth of LockDataSet calls. Only the first call asks the container for the lock,
        /// and the container is asked to release it only when the count drops back to zero.
        /// </summary>
        private int mLockCount = 0;
        private bool mDataSetLocked = false;
        /// <summary>
        /// Serializes LockDataSet and UnlockDataSet so the count and the flag change together.
        /// </summary>
        private Protector mProtect = new Protector();


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="bo"></param>
        /// <remarks>
        /// Initialize to the valid state.
        /// </remarks>
        public Parameters(DTMBObase bo) : base(bo) 
        {
            // A new instance counts as valid but modified until the first save.
            mDSState = Ixmetia.DTMKit.FDT.DataSetState.ValidModified;
            // Transient until the kernel marks it Persistent. While transient, nothing is saved in
            // the project.
            mSTState = Ixmetia.DTMKit.FDT.StorageState.Transient;
        }

        #region FDT Events

        /// <summary>
        /// On Parameters Changed.
        /// </summary>
        /// <param name="name">variable or file</param>
        public void OnParametersChanged(string name)
        {
             try
             {
                 // Event sink of the frame application. It may be null when no container is
                 // attached.
                 Jigfdt.Fdt100.IDtmEvents dtmEvents = BO.Kernel.IDtmEvents;

                if (dtmEvents != null)
                {
                    // Any failure raising the event is swallowed, so a change notification can
                    // never break the caller.
                    dtmEvents.OnParameterChanged(BO.Kernel.Systemtag, name);
                }
            }
            catch (Exception) { }
        }
        #endregion 

        #region FDT Callbacks

        /// <summary>
        /// On Exported Variables
        /// </summary>
        /// <returns>list of names</returns>
        public virtual string OnExportedVariables()
        {
            // An empty string means no exported variables.
            return "";
        }
        /// <summary>
        /// On Lock DataSet.
        /// </summary>
        /// <param name="userName">Application Name</param>
        public virtual void OnLockDataSet(string userName)
        {

        }
        /// <summary>
        /// On Unlock DataSet
        /// </summary>
        /// <param name="userName">Name of the application</param>
        /// <returns>true - apply is allowed. false - abort the unloc.
        /// it must call IDtmEvent.OnParameterChanged(systemtag, VariableName)</returns>
        public virtual bool OnUnlockDataSet(string userName)
        {
            // Returning true lets the unlock go ahead.
            return true;
        }

        #endregion

        #region UserCode

		/// <summary>
		/// This is the public reception point for the document query operation.
		/// </summary>
		/// <param name="path">The relative path to the child nodes to get.</param>
		/// <returns>To DocumentStruct representing the XML device Parameters document</returns>
        public virtual string GetParameters(string path)
        {
            Ixmetia.DTMKit.XML.XMLParameters obj = new Ixmetia.DTMKit.XML.XMLParameters(BO.Kernel.XMLManager);
            return obj.ToXML(BO.Kernel, this);
        }
        /// <summary>
        /// Lock and Unlock flow.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="xmldoc"></param>
        /// <returns></returns>
        public virtual bool SetParameters(string path, string xmldoc)
        {

            // A failed lock leaves the parameters untouched and OnSetParametersLocked is never
            // called.
            if (!LockDataSet()) return false;
            // The result is kept until after the unlock, so the lock is released whatever the
            // override returns.
            bool res;
            try { res = OnSetParametersLocked(path, xmldoc); }
            catch { UnlockDataSet(); throw; }
            // An unlock that returns false hides the result of the set operation.
            if (!UnlockDataSet()) return false;
            return res;
        }

        /// <summary>
        /// Default dataset locking impl
        /// </summary>
        /// <param name="path"></param>
        /// <param name="xmldoc"></param>
        /// <returns></returns>
        protected virtual bool OnSetParametersLocked(string path, string xmldoc) { return true; }
        public virtual bool PrepareToReleaseCommunication() { return true; }

        /// <summary>
        /// User overridable User generated request for parameter value Upload
        /// </summary>
        /// <param name="invokeId">VarId = value from kit FdtVariableIdentifier.</param>
        /// <param name="paramPath">Sub path.</param>
        /// <returns></returns>
        public virtual bool UploadRequest(string invokeId, string paramPath) { return false; }

        /// <summary>
        /// User overridable User generated request for parameter value Download
        /// </summary>
        /// <param name="invokeId">VarId = value from kit FdtVariableIdentifier.</param>
        /// <param name="paramPath">Sub path.</param>
        /// <returns></returns>
        public virtual bool DownloadRequest(string invokeId, string paramPath) { return false; }

        /// <summary>
        /// User overridable User Action Cancel
        /// </summary>
        /// <param name="invokeId">VarId = value from kit FdtVariableIdentifier.</param>
        /// <returns></returns>
        public virtual bool CancelAction(string invokeId) { return false; }

        #endregion

        #region Device Data

        /// <summary>
        /// Specifies the current state of the dataset.
        /// Set and called by the kernel
        /// </summary>
        public Ixmetia.DTMKit.FDT.DataSetState DataSetState
        {
            get
            {
                return mDSState;
            }
            set
            {
                mDSState = value;
              
            }

        }

        /// <summary>
        /// This is a flag that is set by kernel only. If the state is Transient
        /// then nothing gets saved in the project. If it is Persistent then
        /// it is assumed the data can be saved.
        /// </summary>
        public Ixmetia.DTMKit.FDT.StorageState StorageState
        {
            get
            {
                return mSTState;
            }
            set
            {
                mSTState = value;
            }
        }
        #endregion 

        #region Parameters Impl

        /// <summary>
        /// This delegate gets the event, after the device type is set to the Kernel, and 
        /// configured with the XML data stored in the BO (if the BO is new, default data is
        /// configured through this method). On New: This is default method.
        /// </summary>
        /// <param name="_devicetype">Device Type</param>
        /// <returns>Return true to ok.</returns>
        public override bool OnSetDevice(Ixmetia.DTMKit.FDT.DTMDeviceType _devicetype)
        {
            return true;
        }

        // These methods allow the Serializable class to hook up the 
        // serialized code to this derived class.

        /// <summary>
        /// This is the user's implementation of the Serialize flow. 
        /// This should be implemented by the derived class. 
        /// return the XML string of the serialized parameter data
        /// including root node &lt;tag .....&gt;&lt;/tag&gt;
        /// Default Implementation is returning an empty string;
        /// </summary>
        /// <returns>the XML string of the parameter data</returns>
        public virtual string Serialize()
        {
            return "";
        }

        /// <summary>
        /// This is the user supplied implementation of the DeSerialize Flow.
        /// It is called by Framework
        /// This should be implemented by the derived class. 
        /// </summary>
        /// <param name="_parms">XML parameter data, including the parameter tag
        /// as the root node</param>
        public virtual void DeSerialize(string _parms)
        {
        }


        /// <summary>
        /// This hook is called before any save happens. Default behavior is to set the dataset
        /// state to default if data state is valid modified.
        /// </summary>
        internal virtual void OnSave()
        {
            // Reads the kernel's configured Parameters instance, not necessarily this one, before
            // clearing the modified state.
            if (BO.Kernel.Configuration.Parameters.DataSetState ==
                Ixmetia.DTMKit.FDT.DataSetState.ValidModified)
                BO.Kernel.Configuration.Parameters.DataSetState = Ixmetia.DTMKit.FDT.DataSetState.Default;
            // now flag a change in the parameters
            string ent = OnParameterChanged();
            OnParametersChanged(ent);
        }
        /// <summary>
        /// Derived class has to specify changed entity. Fdt dtm timestamp update is specified entity specific!
        /// Eg.: "Device/Assembly/Identification/TagName"
        /// Override this function to get other behaviour!
        /// </summary>
        /// <returns>changed entity - default: "&lt;FDT/&gt;", to update timestamp of Custom-FDT-Dtm</returns>
        protected virtual string OnParameterChanged()
        {
            // The default entity updates the timestamp of the whole data set rather than one
            // variable.
            return "<FDT/>";
        }
        /// <summary>
        /// Utility for user to save the object.
        /// </summary>
        public void SaveRequest()
        {
            BO.Kernel.IFdtContainer.SaveRequest(BO.Kernel.Systemtag);
        }

        /// <summary>
        /// Dataset locking
        /// </summary>
        /// <returns>true if lock succeeded</returns>
        public bool LockDataSet()
        {
            using (mProtect.Protect)
            {

                // Counted before the check, so every successful call needs a matching
                // UnlockDataSet.
                mLockCount++;
                // Already held: this is a nested lock, so the container is not asked again.
                if (DataSetLocked) return true;
                mDataSetLocked = BO.Kernel.IFdtContainer.LockDataSet(BO.Kernel.Systemtag);
                // A refused lock resets the count, so the refused call must not be followed by an
                // unlock.
                if (!mDataSetLocked)
                    mLockCount = 0;
                return mDataSetLocked;

            }
        }
        /// <summary>
        /// Unlock, soft.
        /// </summary>
        /// <returns></returns>
        public bool UnlockDataSet()
        {
            return UnlockDataSet(false);
        }

        /// <summary>
        /// Unlock, if <paramref name="force"/> == true then, unlock
        /// whether it is locked.
        /// </summary>
        /// <param name="force">force unlock</param>
        /// <returns>true if unlocked</returns>
        public bool UnlockDataSet(bool force)
        {
            using (mProtect.Protect)
            {
                // Returns false when nothing is held, and the count is left unchanged.
                if (!DataSetLocked) return false;

                // A nested unlock only decrements. For example, two locks followed by one unlock
                // leave the count at 1 and the lock held. force skips this and asks the container
                // even while nested.
                if (--mLockCount <= 0 || force)
                    if (BO.Kernel.IFdtContainer.UnlockDataSet(BO.Kernel.Systemtag))
                    {
                        // If the container refuses, the lock stays held and the count keeps its
                        // decremented value, but the method still returns true.
                        mLockCount = 0;
                        mDataSetLocked = false;
                    }

                return true;


            }


        }



        /// <summary>
        /// State of the dataset lock
        /// </summary>
        public bool DataSetLocked { get { return mDataSetLocked; } }

        #endregion 
    }
}
