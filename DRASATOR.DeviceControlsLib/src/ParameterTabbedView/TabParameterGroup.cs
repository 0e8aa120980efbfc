/*
 * Holds a localised label and an untyped list of parameters for one group; the list is created
 * empty at construction, while the label stays null until set.
 */
using System;

namespace DRASATOR.DeviceControlsLib.ParameterTabbedView
{
    public class TabParameterGroup
    {
        #region Attribute
        private Ixmetia.DTMKit.Localisation.Label mLabel;
        private System.Collections.ArrayList mParameters = new System.Collections.ArrayList();
        #endregion Attribute

        #region Properties
        public Ixmetia.DTMKit.Localisation.Label Label
        {
            get { return mLabel; }
            set { mLabel = value; }
        }

        public System.Collections.ArrayList Parameters
        {
            get { return mParameters; }
            // Assigning replaces the list outright, and nothing stops null from being stored here.
            set{mParameters = value;}
        }
        #endregion Properties

        #region Constructor / Destructor
        public TabParameterGroup(){}
        #endregion Constructor / Destructor
    }
}
