/*
 * Fills the View menu of the BCA menu bar with eight view-command entries. Each entry is made
 * through the inherited CreateChild, which builds the item and its command description and appends
 * it to the parent's children, so entries appear in call order. The power polygon entry gets
 * inline English and German text in place of resource-based text.
 */
using Ixmetia.GUILib.GuiDescription.Menu;
using Ixmetia.GUILib.GuiDescription.Common;
using Ixmetia.GUILib.Common;

using DRASATOR.Dtm2Gui.Description.Common.Menu;
using DRASATOR.Dtm2Gui.Description.Helper;
using DRASATOR.DeviceControlsLib.GuiDescription.Command;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views;
using DRASATOR.LevelControlLib.Dtm3Gui.Commands.Views;

using System.Collections.Specialized;
using DRASATOR.Dtm2Gui.Description.Common.AppView;
using DRASATOR.PowerPolygon;

namespace DRASATOR.Dtm2Gui.Description.BCA.Menu
{
    /// <summary>
    /// Class to create the menu bar description for the BCA
    /// </summary>
    public class MenubarDescriptorBCA : MenubarDescriptor
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="menuDesc">Object to describe menu and toolbar</param>
        public MenubarDescriptorBCA(CommandsDescriptor menuDesc)
            : base(menuDesc)
        {
        }

        /// <summary>
        /// Add child to view menu
        /// </summary>
        /// <param name="viewMeuItem">View menu with all Childs</param>
        protected override void AddChildToViewMenuEntry(MenuItemDescriptor viewMeuItem)
        {
            // This is the only entry marked as default command and the only one that begins a
            // group. Its unique name is what the toolbar searches for when it copies the parameter
            // view button from the menu bar.
            CreateChild(viewMeuItem, ItemsConfig.ParameterView, "Ixmetia.DTMKit|Controls.Icons|Configuration.ico",
                        requiresOnline: false, beginGroup: true,
                        command: typeof(ShowParameterView), parameter: null, isDefaultCommand: true,
                        textResourceID: "DRASATOR.DTMLib|Resource|viewCheckItemParameter.Caption",
                        helpResourceID: "DRASATOR.DTMLib|Resource|toolbarIconParamView.Hint");
            // This and the following entries pass an empty icon ID and keep the CreateChild
            // defaults: Beginner read access and no execution check. requiresOnline is written
            // onto both the item and its command description.
            CreateChild(viewMeuItem, ItemsConfig.Alerts, string.Empty,
                        requiresOnline: true, beginGroup: false,
                        command: typeof(ShowDeviceAlertsView), parameter: null, isDefaultCommand: false,
                        textResourceID: "DRASATOR.Dtm2Gui.Description|Resource|DeviceAlerts",
                        helpResourceID: "DRASATOR.Dtm2Gui.Description|Resource|DeviceAlerts_Help");
            // No help resource is given here or in the four entries that follow.
            CreateChild(viewMeuItem, ItemsConfig.PumpStatus, string.Empty,
                        requiresOnline: true, beginGroup: false,
                        command: typeof(ShowPumpStatus2View), parameter: null, isDefaultCommand: false,
                        textResourceID: "DRASATOR.DTMLib|Resource|viewCheckItemPumpStatus.Caption",
                        helpResourceID: string.Empty);
            CreateChild(viewMeuItem, ItemsConfig.AlternativeSetpoint, string.Empty,
                        requiresOnline: true, beginGroup: false,
                        command: typeof(ShowAlternativeSettpointView), parameter: null, isDefaultCommand: false,
                        textResourceID: "DRASATOR.DTMLib|Resource|viewCheckItemAlternativeSetpoint.Caption",
                        helpResourceID: string.Empty);
            CreateChild(viewMeuItem, ItemsConfig.DateTime, string.Empty,
                        requiresOnline: true, beginGroup: false,
                        command: typeof(ShowDateTimeSelectorView), parameter: null, isDefaultCommand: false,
                        textResourceID: "DRASATOR.DTMLib|Resource|viewCheckItemDateTime.Caption",
                        helpResourceID: string.Empty);
            // Message settings and the parameter view are the only entries in this menu with
            // requiresOnline false; every other entry here passes true.
            CreateChild(viewMeuItem, ItemsConfig.MessageSettings, string.Empty,
                        requiresOnline: false, beginGroup: false,
                        command: typeof(ShowMessageSettings2View), parameter: null, isDefaultCommand: false,
                        textResourceID: "DRASATOR.DTMLib|Resource|viewCheckItemMessageSettings.Caption",
                        helpResourceID: string.Empty);
            CreateChild(viewMeuItem, ItemsConfig.RootmenuSettings, string.Empty,
                        requiresOnline: true, beginGroup: false,
                        command: typeof(ShowRootmenuSettingsView), parameter: null, isDefaultCommand: false,
                        textResourceID: "DRASATOR.DTMLib|Resource|viewCheckItemRootmenuSettings.Caption",
                        helpResourceID: string.Empty);

            // The empty text and help IDs are overwritten right after CreateChild returns.
            var powerPolygonEntry = CreateChild(viewMeuItem, ItemsConfig.PowerPolygon, string.Empty,
                        requiresOnline: true, beginGroup: false,
                        command: typeof(ShowPowerPolygonView), parameter: null, isDefaultCommand: false,
                        textResourceID: "", helpResourceID: "");
            // CreateChild sets a language description on the command and another on the item, so
            // both must be replaced. Each receives the result of its own call rather than one
            // shared descriptor.
            powerPolygonEntry.CommandDescription.LanguageDescription = this.CreatePowerPolygonLanguageDescription();
            powerPolygonEntry.LanguageDescription = this.CreatePowerPolygonLanguageDescription();
        }

        /// <summary>
        /// Builds the caption and help from literal strings keyed by language code instead of
        /// resource IDs. StringDictionary keys are case-insensitive, so adding a second key that
        /// differs only in case, such as "EN", would throw.
        /// </summary>
        private LanguageDescriptor CreatePowerPolygonLanguageDescription()
        {
            var textDict = new StringDictionary
                            {
                                { "en", "Powerpolygon" },
                                { "de", "Powerpolygon" }
                            };
            var helpDict = new StringDictionary
                            {
                                { "en", "Shows power polygon view" },
                                { "de", "Zeigt die Ansicht für Powerpolygon an" }
                            };
            return Helper.Config.CreateLanguageDescriptionByDictionary(textDict, helpDict);
        }

        /// <summary>
        /// Builds the device alert caption and help the same way as the power polygon texts, with
        /// inline English and German strings.
        /// </summary>
        private LanguageDescriptor CreateDeviceAlertsLanguageDescription()
        {
            var textDict = new StringDictionary
                            {
                                { "en", "Device Alerts" },
                                { "de", "Gerätefehler" }
                            };
            var helpDict = new StringDictionary
                            {
                                { "en", "Shows Device Alerts view" },
                                { "de", "Zeigt die Ansicht Gerätefehler an" }
                            };
            return Helper.Config.CreateLanguageDescriptionByDictionary(textDict, helpDict);
        }
    }
}
