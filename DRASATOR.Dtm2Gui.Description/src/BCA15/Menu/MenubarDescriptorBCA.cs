/*
 * Extends the shared menubar builder by supplying the entries under the View menu for this device
 * variant. Each entry is one BarDescriptor.CreateChild call that names an ItemsConfig key, an icon
 * resource, the command type that opens the view, and resource keys for caption and help. The base
 * class invokes AddChildToViewMenuEntry with the View menu item it has created.
 */
using Ixmetia.GUILib.GuiDescription.Menu;
using DRASATOR.Dtm2Gui.Description.Common.Menu;
using System.Collections.Specialized;
using Ixmetia.GUILib.GuiDescription.Common;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views;
using DRASATOR.LevelControlLib.Dtm3Gui.Commands.Views;
using DRASATOR.PowerPolygon;

namespace DRASATOR.Dtm2Gui.Description.BCA15.Menu
{
    public class MenubarDescriptorBCA : MenubarDescriptor
    {
        public MenubarDescriptorBCA(CommandsDescriptor menuDesc)
            : base(menuDesc)
        {
        }

        /// <summary>
        /// Entries are created in the order of these calls, each as a child of viewMeuItem.
        /// </summary>
        protected override void AddChildToViewMenuEntry(MenuItemDescriptor viewMeuItem)
        {
            // This is the only entry with an icon and the only one passing true as the eighth
            // argument; ItemsConfig.ParameterView is also one of the keys the toolbar builder
            // adds, so changing it affects the toolbar as well.
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.ParameterView, "Ixmetia.DTMKit|Controls.Icons|Configuration.ico", false, false, typeof(ShowParameterView), null, true, "DRASATOR.DTMLib|Resource|viewCheckItemParameter.Caption", "DRASATOR.DTMLib|Resource|toolbarIconParamView.Hint", false);
            // Alerts and PowerPolygon read caption and help from this assembly's resources, while
            // the other entries use keys from the DTMLib resources.
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.Alerts, string.Empty, true, false, typeof(ShowDeviceAlertsView), null, false, "DRASATOR.Dtm2Gui.Description|Resource|DeviceAlerts", "DRASATOR.Dtm2Gui.Description|Resource|DeviceAlerts_Help", false);
            // From here through RootmenuSettings the help key is an empty string, so only the
            // caption key is set for these entries.
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.PumpStatus, string.Empty, true, false, typeof(ShowPumpStatus2View), null, false, "DRASATOR.DTMLib|Resource|viewCheckItemPumpStatus.Caption", string.Empty, false);
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.AlternativeSetpoint, string.Empty, true, false, typeof(ShowAlternativeSettpointView), null, false, "DRASATOR.DTMLib|Resource|viewCheckItemAlternativeSetpoint.Caption", string.Empty, false);
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.DateTime, string.Empty, true, false, typeof(ShowDateTimeSelectorView), null, false, "DRASATOR.DTMLib|Resource|viewCheckItemDateTime.Caption", string.Empty, false);
            // MessageSettings passes false as the third argument, as ParameterView does, while
            // every other entry without an icon passes true.
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.MessageSettings, string.Empty, false, false, typeof(ShowMessageSettings2View), null, false, "DRASATOR.DTMLib|Resource|viewCheckItemMessageSettings.Caption", string.Empty, false);
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.RootmenuSettings, string.Empty, true, false, typeof(ShowRootmenuSettingsView), null, false, "DRASATOR.DTMLib|Resource|viewCheckItemRootmenuSettings.Caption", string.Empty, false);
            // PowerPolygon's command type comes from the PowerPolygon namespace rather than from
            // the DeviceControlsLib or LevelControlLib command namespaces used by the entries
            // above.
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.PowerPolygon, string.Empty, true, false, typeof(ShowPowerPolygonView), null, false, "DRASATOR.Dtm2Gui.Description|Resource|PowerPolygon", "DRASATOR.Dtm2Gui.Description|Resource|PowerPolygon_Help", false);
        }

        private LanguageDescriptor CreatePowerPolygonLanguageDescription()
        {
            StringDictionary text = new StringDictionary();
            text.Add("en", "Powerpolygon");
            text.Add("de", "Powerpolygon");

            StringDictionary help = new StringDictionary();
            help.Add("en", "Shows power polygon view");
            help.Add("de", "Zeigt die Ansicht für Powerpolygon an");

            return DRASATOR.Dtm2Gui.Description.Helper.Config.CreateLanguageDescriptionByDictionary(text, help);
        }

        private LanguageDescriptor CreateDeviceAlertsLanguageDescription()
        {
            StringDictionary text = new StringDictionary();
            text.Add("en", "Device Alerts");
            text.Add("de", DRASATOR.Dtm2Gui.Description.Resource.ResourceManager.GetString("DeviceAlerts", System.Globalization.CultureInfo.GetCultureInfo("de")));

            StringDictionary help = new StringDictionary();
            help.Add("en", "Shows Device Alerts view");
            help.Add("de", "Zeigt die Ansicht Gerätefehler an");

            return DRASATOR.Dtm2Gui.Description.Helper.Config.CreateLanguageDescriptionByDictionary(text, help);
        }
    }
}
