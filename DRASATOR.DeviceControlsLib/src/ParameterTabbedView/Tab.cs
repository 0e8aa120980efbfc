/*
 * Holds one tab's data: a localised label, two untyped lists and a string that starts empty, all
 * exposed through plain get/set properties with no checks.
 */
namespace DRASATOR.DeviceControlsLib.ParameterTabbedView
{
    public class Tab
    {
        #region Attributes
        private Ixmetia.DTMKit.Localisation.Label mLabel = null;
        /// <summary>
        /// Neither list is created here or in the constructor, so SubTabs and Groups read null
        /// until a caller assigns them.
        /// </summary>
        private System.Collections.ArrayList mSubTabs;
        private System.Collections.ArrayList mGroups;
        #endregion Attributes

        #region Properties
        public Ixmetia.DTMKit.Localisation.Label Label
        {
            get { return mLabel; }
            set { mLabel = value; }
        }

        public System.Collections.ArrayList SubTabs
        {
            get { return mSubTabs; }
            set { mSubTabs = value; }
        }

        public System.Collections.ArrayList Groups
        {
            get { return mGroups; }
            set { mGroups = value; }
        }

        public string EmbeddedDTMPO
        {
            get { return mEmbeddedDTMPO; }
            set { mEmbeddedDTMPO = value; }
        }
        private string mEmbeddedDTMPO = string.Empty;
        #endregion Properties

        #region Constructor / Destructor
        public Tab(){}
        #endregion Constructor / Destructor
    }
}
