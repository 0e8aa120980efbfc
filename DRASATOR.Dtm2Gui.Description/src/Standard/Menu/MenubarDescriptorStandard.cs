/*
 * Describes the Standard variant's View menu. The override adds child entries to the View menu
 * item through BarDescriptor.CreateChild, each bound to a command type and labelled by resource
 * ids. Pump system analysis and VDMA import are created with empty labels, then given language
 * descriptions built from inline English and German strings. Unlike the PM menubar, these two
 * entries are created without an access-rights argument.
 */
using DRASATOR.Dtm2Gui.Description.Common.Menu;
using Ixmetia.GUILib.GuiDescription.Menu;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views;
using DRASATOR.LevelControlLib.Dtm3Gui.Commands.Views;
using DRASATOR.LevelControlLib.Dtm3Gui.Commands.Views.Histogram;

namespace DRASATOR.Dtm2Gui.Description.Standard.Menu
{
    public class MenubarDescriptorStandard : MenubarDescriptor
    {
        public MenubarDescriptorStandard(CommandsDescriptor menuDesc) : base(menuDesc)
        {
        }

        /// <summary>
        /// Calls run in this order: parameter view, alerts, pump status, date/time, root-menu
        /// settings, histogram export, load spectrum, operating history, pump system analysis, then
        /// VDMA import.
        /// </summary>
        protected override void AddChildToViewMenuEntry(MenuItemDescriptor viewMeuItem)
        {
            // The parameter view is the only entry with an icon, and it passes true both for the
            // second flag and for the flag after null. The PM menubar passes false for that second
            // flag.
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.ParameterView, "Ixmetia.DTMKit|Controls.Icons|Configuration.ico", false, true,
                typeof(ShowParameterView), null, true, "DRASATOR.DTMLib|Resource|viewCheckItemParameter.Caption",
                "DRASATOR.DTMLib|Resource|toolbarIconParamView.Hint");
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.Alerts, string.Empty, true, false,
                typeof(ShowDeviceAlertsView), null, false, "DRASATOR.DTMLib|Resource|deviceDataButtonAlerts.Caption",
                "DRASATOR.Dtm2Gui.Description|Resource|DeviceAlerts_Help");
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.PumpStatus, string.Empty, true, false,
                typeof(ShowPumpStatus2View), null, false, "DRASATOR.DTMLib|Resource|viewCheckItemPumpStatus.Caption", string.Empty);
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.DateTime, string.Empty, true, false,
                typeof(ShowDateTimeSelectorView), null, false, "DRASATOR.DTMLib|Resource|viewCheckItemDateTime.Caption", string.Empty);
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.RootmenuSettings, string.Empty, true, false,
                typeof(ShowRootmenuSettingsView), null, false, "DRASATOR.DTMLib|Resource|viewCheckItemRootmenuSettings.Caption", string.Empty);
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.ExportHistograms, string.Empty, true, false,
                typeof(ShowExportHistogramsView), null, false, "DRASATOR.DTMLib|Resource|viewCheckItemExportHistograms.Caption", string.Empty);
            // Load spectrum and operating history pass false as the first flag, as VDMA import
            // does. The remaining views pass true.
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.LoadSpectrum, string.Empty, false, false,
                typeof(ShowLoadSpectrumHistogramView), null, false, "DRASATOR.DTMLib|Resource|viewCheckItemLoadSpectrum.Caption", string.Empty);
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.OperatingHistory, string.Empty, false, false,
                typeof(ShowOperatingHistoryHistogramView), null, false, "DRASATOR.DTMLib|Resource|viewCheckItemOperatingHistory.Caption", string.Empty);
            // Text and help ids are left empty because both language descriptions are overwritten
            // immediately afterwards.
            var pumpSystemAnalysisMenuItem = BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.PumpSystemAnalysis, string.Empty, true, false,
                typeof(PumpAnalyis.ShowPumpSystemAnalysisView), null, false, "", "");
            // The command and the menu item each receive the result of their own factory call.
            // Their en label reads "Pump system analysis".
            pumpSystemAnalysisMenuItem.CommandDescription.LanguageDescription = CreatePowerPolygonLanguageDescription(); 
            pumpSystemAnalysisMenuItem.LanguageDescription = CreatePowerPolygonLanguageDescription();
            CreateChildVdmaImport(viewMeuItem);
        }

        private void CreateChildVdmaImport(MenuItemDescriptor viewMeuItem)
        {
            // Follows the same pattern as pump system analysis: empty ids and a false first flag,
            // with the labels set afterwards.
            var importVdma = BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.VdmaImport, string.Empty, false, false,
                typeof(VdmaImport.ShowVdmaImportView), null, false, "", "");
            importVdma.CommandDescription.LanguageDescription = CreateVdmaImportLanguageDescription();
            importVdma.LanguageDescription = CreateVdmaImportLanguageDescription();
        }

        private Ixmetia.GUILib.GuiDescription.Common.LanguageDescriptor CreateVdmaImportLanguageDescription()
        {
            // StringDictionary keys are case-insensitive, so a repeated language key would throw
            // ArgumentException when the menu is built.
            var text = new System.Collections.Specialized.StringDictionary
            {
                                    
                { "en", "VDMA Import" },
                { "de", "VDMA Import" },
            };
            var help = new System.Collections.Specialized.StringDictionary
            {
                { "en", "Shows VDMA Import view" },
                { "de", "Zeigt die Ansicht für den VDMA Import an" }
            };
            return DRASATOR.Dtm2Gui.Description.Helper.Config
                                                  .CreateLanguageDescriptionByDictionary(text, help);
        }

        /// <summary>
        /// Builds the en and de text and help for the pump system analysis entry.
        /// </summary>
        private Ixmetia.GUILib.GuiDescription.Common.LanguageDescriptor CreatePowerPolygonLanguageDescription()
        {
            var text = new System.Collections.Specialized.StringDictionary
            {
                                    
                { "en", "Pump system analysis" },
                { "de", "Pumpensystemanalyse" },
            };
            var help = new System.Collections.Specialized.StringDictionary
            {
                { "en", "Shows pump system analysis view" },
                { "de", "Zeigt die Ansicht für die Pumpensystemanalyse an" }
            };

            return DRASATOR.Dtm2Gui.Description.Helper.Config
                                                  .CreateLanguageDescriptionByDictionary(text, help);
        }
    }
}
