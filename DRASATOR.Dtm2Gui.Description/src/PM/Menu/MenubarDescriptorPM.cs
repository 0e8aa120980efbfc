/*
 * Describes the PM variant's View menu. The override adds child entries to the given View menu
 * item through BarDescriptor.CreateChild, each tied to a command type and labelled by resource
 * ids. Helper methods build two entries, VDMA import and pump system analysis, instead. These are
 * created with empty text and help and restricted with AccessRights.Service, then given language
 * descriptions built from inline English and German strings.
 */
using DRASATOR.Dtm2Gui.Description.Common.Menu;
using Ixmetia.GUILib.GuiDescription.Menu;
using Ixmetia.IDTMKitRemote;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views;
using DRASATOR.LevelControlLib.Dtm3Gui.Commands.Views;
using DRASATOR.LevelControlLib.Dtm3Gui.Commands.Views.Histogram;

namespace DRASATOR.Dtm2Gui.Description.PM.Menu
{
    public class MenubarDescriptorPM : MenubarDescriptor
    {
        /// <summary>
        /// The constructor adds nothing of its own; the PM-specific content comes from the
        /// AddChildToViewMenuEntry override.
        /// </summary>
        public MenubarDescriptorPM(CommandsDescriptor menuDesc) : base(menuDesc)
        {
        }

        /// <summary>
        /// Adds View menu children in a fixed sequence: eight entries directly, then VDMA import,
        /// then pump system analysis. Each CreateChild call passes the parent item, the ItemsConfig
        /// id, an icon resource id or an empty string, two flags, the command type, null, a flag,
        /// and then text and help resource ids.
        /// </summary>
        protected override void AddChildToViewMenuEntry(MenuItemDescriptor viewMeuItem)
        {
            // Only the parameter view carries an icon and passes true for the flag after null. The
            // other entries here use an empty icon and pass false there.
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.ParameterView, "Ixmetia.DTMKit|Controls.Icons|Configuration.ico", false , false, 
                typeof(ShowParameterView), null, true, "DRASATOR.DTMLib|Resource|viewCheckItemParameter.Caption", "DRASATOR.DTMLib|Resource|toolbarIconParamView.Hint");
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.Alerts, string.Empty, true, false,
                typeof(ShowDeviceAlertsView), null, false, "DRASATOR.DTMLib|Resource|deviceDataButtonAlerts.Caption", "DRASATOR.Dtm2Gui.Description|Resource|DeviceAlerts_Help");
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.PumpStatus, string.Empty, true, false,
                typeof(ShowPumpStatus2View), null, false, "DRASATOR.DTMLib|Resource|viewCheckItemPumpStatus.Caption", string.Empty);
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.AlternativeSetpoint, string.Empty, true, false,
                typeof(ShowAlternativeSettpointView), null, false, "DRASATOR.DTMLib|Resource|viewCheckItemAlternativeSetpoint.Caption", string.Empty);
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.DateTime, string.Empty, true, false,
                typeof(ShowDateTimeSelectorView), null, false, "DRASATOR.DTMLib|Resource|viewCheckItemDateTime.Caption", string.Empty);
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.ExportHistograms, string.Empty, true, false,
                typeof(ShowExportHistogramsView), null, false, "DRASATOR.DTMLib|Resource|viewCheckItemExportHistograms.Caption", string.Empty);
            // Load spectrum and operating history pass false as the first flag, as VDMA import
            // does below. The other views in this method pass true.
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.LoadSpectrum, string.Empty, false, false,
                typeof(ShowLoadSpectrumHistogramView), null, false, "DRASATOR.DTMLib|Resource|viewCheckItemLoadSpectrum.Caption", string.Empty);
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.OperatingHistory, string.Empty, false, false,
                typeof(ShowOperatingHistoryHistogramView), null, false, "DRASATOR.DTMLib|Resource|viewCheckItemOperatingHistory.Caption", string.Empty);
            CreateChildVdmaImport(viewMeuItem);
            CreateChildPumpSystemAnalysis(viewMeuItem);
        }

        private void CreateChildPumpSystemAnalysis(MenuItemDescriptor viewMeuItem)
        {
            // Text and help ids are empty because both language descriptions are replaced right
            // after creation. The two trailing arguments add a false flag and limit the entry to
            // AccessRights.Service.
            var pumpSystemAnalysis = BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.PumpSystemAnalysis, string.Empty, true, false,
                typeof(PumpAnalyis.ShowPumpSystemAnalysisView), null, false, "", "", false, AccessRights.Service);
            // The command and the menu item each get their language description from a separate
            // factory call rather than from one shared result.
            pumpSystemAnalysis.CommandDescription.LanguageDescription = CreatePumpSystemAnalysisLanguageDescription();
            pumpSystemAnalysis.LanguageDescription = CreatePumpSystemAnalysisLanguageDescription();
        }

        /// <summary>
        /// Builds this entry's labels from inline en and de strings instead of resource ids.
        /// StringDictionary keys are case-insensitive, so adding the same language twice throws an
        /// ArgumentException while the menu is built.
        /// </summary>
        private Ixmetia.GUILib.GuiDescription.Common.LanguageDescriptor CreatePumpSystemAnalysisLanguageDescription()
        {
            var text = new System.Collections.Specialized.StringDictionary
            {
                { "en", "EnEff tool export" },
                { "de", "EnEff-Tool Export" },
            };
            var help = new System.Collections.Specialized.StringDictionary
            {
                { "en", "Shows view for energy efficiency export" },
                { "de", "Zeigt die Ansicht für den Energie-Effizienz-Export an" }
            };

            return DRASATOR.Dtm2Gui.Description.Helper.Config
                                                  .CreateLanguageDescriptionByDictionary(text, help);
        }

       private void CreateChildVdmaImport(MenuItemDescriptor viewMeuItem)
        {
            // Created the same way as pump system analysis: empty resource ids, false first flag
            // and AccessRights.Service, with the labels set afterwards.
            var importVdma = BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.VdmaImport, string.Empty, false, false,
                typeof(VdmaImport.ShowVdmaImportView), null, false, "", "", false, AccessRights.Service);

            importVdma.CommandDescription.LanguageDescription = CreateVdmaImportLanguageDescription();
            importVdma.LanguageDescription = CreateVdmaImportLanguageDescription();
}

        /// <summary>
        /// Supplies the VDMA import text and help in en and de. Both languages use the same caption
        /// text.
        /// </summary>
        private Ixmetia.GUILib.GuiDescription.Common.LanguageDescriptor CreateVdmaImportLanguageDescription()
        {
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

        private Ixmetia.GUILib.GuiDescription.Common.LanguageDescriptor CreateDeviceAlertsLanguageDescription()
        {
            var text = new System.Collections.Specialized.StringDictionary
            {
                { "en", "Device Alerts" },
                { "de", "Gerätefehler" }
            };
            var help = new System.Collections.Specialized.StringDictionary
            {
                { "en", "Shows Device Alerts view" },
                { "de", "Zeigt die Ansicht Gerätefehler an" }
            };

            return DRASATOR.Dtm2Gui.Description.Helper.Config
                                                  .CreateLanguageDescriptionByDictionary(text, help);
        }
    }
}
