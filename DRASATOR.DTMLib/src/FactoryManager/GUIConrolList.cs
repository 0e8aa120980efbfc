using System;
using System.Collections;
using System.Windows.Forms;
using DRASATOR.DTMLib.Firmware.PumpDrive;
using Ixmetia.Common;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Controls.Parameter;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.IDTMKitRemote.FactoryManager;
using Ixmetia.IDTMKitRemote.FactoryManager.ParameterControl;
using Ixmetia.IDTMKitRemote.Kernel;
using DataSet = Ixmetia.DTMKit.DeviceDescription.DataSet;

namespace DRASATOR.DTMLib.FactoryManager
{
    /// <summary>
    /// Represents a list of parameter.
    /// </summary>
    public class GUIConrolList : UserControl, IGUIControlList2
    {
        #region members
        /// <summary>
        /// Older parameter-list control built on the DTMKit parameter manager; edits go to a copy
        /// of the instance data set until Save.
        /// </summary>
        private Kernel mKernel;
        private Manager mParamHandler;
        private ParameterDataSet mEditDataSet;

        private DTMBO mBO;
        private Ixmetia.DTMKit.Controls.Parameter.ListControl mListControl;

        /// <summary>
        /// The name of the list control.
        /// </summary>
        private const string CONTROL_LIST_NAME = "GUI ControlList";
        #endregion members

        #region ctor
        public GUIConrolList()
        {
        }
        #endregion ctor

        #region public methods
        public void InitBusinessObjects(IBO bo)
        {
            // A bo that is not a DTMBO throws InvalidCastException here; with null, the later
            // fields stay unset.
            mBO = (DTMBO)bo;
            if (mBO != null)
            {
                mKernel = mBO.Kernel;
                if (mKernel != null)
                {
                    mParamHandler = (mKernel.Configuration.Parameters as Parameters).Manager;
                    if (mParamHandler != null)
                    {
                        // Edits are made on a copy, so the instance data set only changes when
                        // Save is called.
                        mEditDataSet = mParamHandler.InstanceDataSet.GetCopy(true, false);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a parameter list control which enables the user to create, edit and save parameters.
        /// </summary>
        public void CreateParameterListControl(ParameterAddressing[] parameterAddresses, IBO iBo, bool showInternalId)
        {
            this.InitBusinessObjects(iBo);

            // mBO, mKernel and mParamHandler must be set by InitBusinessObjects, or this throws
            // NullReferenceException.
            Ixmetia.Common.Localization.Label nameLabel = new Ixmetia.Common.Localization.Label(mBO.Kernel.Localization, CONTROL_LIST_NAME, "");
            Ixmetia.Common.Localization.Label shortName = new Ixmetia.Common.Localization.Label(mBO.Kernel.Localization, "", "");

            ParameterGroup group = new ParameterGroup("dummyGroup", nameLabel, shortName, mParamHandler.InstanceDataSet);

            ParameterControlFactory ctrlFactory = new ParameterControlFactory();

            foreach (ParameterAddressing paramId in parameterAddresses)
            {
                Ixmetia.DTMKit.DeviceDescription.Parameter param = mParamHandler.GetParameter((uint)paramId.DeviceIndex, (uint)paramId.InternalId);

                // Addresses with no matching parameter are skipped without a message.
                if (param != null)
                {
                    group.Parameters.Add(param);
                }

            }

            // The list control looks up the GUI group for its parameter group in this map.
            Hashtable groupGUIMap = new Hashtable();
            GUIGroup guiGroup = new GUIGroup(group, mEditDataSet, null);
            groupGUIMap.Add(group, guiGroup);

            mListControl = new Ixmetia.DTMKit.Controls.Parameter.ListControl(true, true, group, mKernel, mParamHandler, mEditDataSet, ctrlFactory, groupGUIMap);
            mListControl.ShowInternalID = showInternalId;
            mListControl.AutoSize = true;

            Panel p = (Panel)mListControl.Controls[0];
            mListControl.MainPanel.AutoScroll = false;
            mListControl.MainPanel.AutoSize = true;

            // Build runs after the sizing settings so that the layout uses them.
            mListControl.Build(true);
            mListControl.OnAcceptChangedParameter = OnAcceptChangedParameter_Received;

            this.Controls.Add(mListControl);
        }

        /// <summary>
        /// Called when [accept changed parameter received].
        /// Calls all registered external event handler
        /// </summary>
        /// <param name="pctrl"></param>
        private void OnAcceptChangedParameter_Received(ParameterControl pctrl)
        {
            if (this.OnAcceptParameterChanged != null)
            {
                this.OnAcceptParameterChanged(this);
            }
        }


        #endregion public methods


        #region public properties

        /// <summary>
        /// Checkes if the data contained in all child ParameterControls is valid.
        /// </summary>
        /// <returns>True if everything is ok.</returns>
        bool IGUIControlList.Check()
        {
            return mEditDataSet.Check();
        }

        /// <summary>
        /// Saves the data of all child ParameterControls in the application data storage.
        /// </summary>
        void IGUIControlList.Save()
        {
            // Copies the edited values back into the instance data set; until then the edits live
            // only in the copy.
            mEditDataSet.Save(mParamHandler.InstanceDataSet, true);
        }


        #endregion public properties

        #region public events

        /// <summary>
        /// This event is fired when a parameter accept is received from one of its children.
        /// </summary>
        public event AcceptParameterChangedDelegate OnAcceptParameterChanged;

         
        #endregion public members


        #region public methods

        /// <summary>
        /// Downloads the configuration from device to control or save to a file.
        /// </summary>
        /// <returns>
        /// Any error string.
        /// </returns>
        public String Download(int deviceIndex, int[] internalIds, bool waitUntilFinished, bool onlyModified, bool saveAfterRequest)
        {
            String err = "";
            // Download does nothing and returns an empty string when the online manager is not
            // this library's type.
            DRASATOR.DTMLib.Parameter.OnlineManager om = (mKernel.Parameters as Parameters).OnlineManager as DRASATOR.DTMLib.Parameter.OnlineManager;
            if (om != null)
            {
                err = om.ExecuteUpDownload(deviceIndex, internalIds, false, waitUntilFinished, mEditDataSet, onlyModified, saveAfterRequest);
            }

            return err;
        }

        #endregion public methods

        IParameterControl[] IGUIControlList2.ParameterControls
        {
            get
            {
                if (this.mListControl != null)
                {
                    // The list is copied, so the caller can change the array without affecting the
                    // control.
                    return (IParameterControl[])this.mListControl.ParameterControls.ToArray(typeof(IParameterControl));
                }

                return new IParameterControl[0];
            }
        }

        /// <summary>
        /// Gets a value indicating whether [show internal id].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show internal id]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowInternalId
        {
            get
            {
                return mListControl != null && mListControl.ShowInternalID == true;
            }
        }
    }
}
