/*
 * A Unit with its own settable Label, created with empty texts from the same localization manager,
 * so each selectable unit carries separate display text.
 */
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.DeviceDescription;

namespace DRASATOR.DTMLib.Parameter
{
    /// <summary>
    /// Summary description for UserSelectionUnit.
    /// </summary>
    public class UserSelectionUnit : Unit
    {
       
        public UserSelectionUnit(ILocalizationManager localization)
            : base(localization)
        {
            this.Label = new Label(localization, "", "");
        }

        public Label Label { get; set; }
    }
}
