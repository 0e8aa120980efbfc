using System;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.DeviceDescription;
using String = System.String;

namespace DRASATOR.DTMLib.Parameter
{
    /// <summary>
    /// Summary description for UserSelectionDimension.
    /// </summary>
    public class UserSelectionDimension : Dimension
    {
        private UserSelectionUnit mCurrentActiveUserUnit;
        private UserSelectionUnit mUserSelectedUnit;
        private string unitSelection;

        /// <summary>
        /// This is a temporary stored value. It is necessary for adding the correct value to
        /// the registry. The correct value is only available afterwards.
        /// </summary>
        public UserSelectionUnit CurrentActiveUserUnit
        {
            get
            {
                return this.mCurrentActiveUserUnit;
            }
            set
            {
                this.mCurrentActiveUserUnit = value;
            }
        }
        /// <summary>
        /// This value may not be set directly.
        /// </summary>
        public UserSelectionUnit UserSelectedUnit
        {
            get
            {
                return this.mUserSelectedUnit;
            }
            set
            {
                this.mUserSelectedUnit = value;
            }
        }

        public Label Label { get; set; }
        public string UnitSelection
        {
            get
            {
                return this.unitSelection;
            }
            set
            {
                this.unitSelection = value;
            }
        }

        public UserSelectionDimension(ILocalizationManager localization) : base(localization)
        {
            // The label starts with empty texts so it is never null after construction.
            Label = new Label(Localization, String.Empty, String.Empty);
        }
        /// <summary>
        /// A set CurrentActiveUserUnit always wins over the unit the base derives from the data
        /// set; only when it is null does the base decide.
        /// </summary>
        public override Unit GetActiveUnit(ParameterDataSet editDataSet)
        {
            if (this.CurrentActiveUserUnit != null)
            {
                return this.CurrentActiveUserUnit;
            }

            return base.GetActiveUnit(editDataSet);
        }

    }
}
