/*
 * Defines what a GUI manager adds on top of IGUI. It hands its views the DTM business object,
 * parameter data sets, GUI descriptions, Quanevel file and online services, and configuration.
 * Every property is read-only except the views container.
 */
using DRASATOR.DeviceControlsLib.Dtm3Gui.Services.Online;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Services.Quanevel;
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.GUILib;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui {
    public interface IDtmGuiManager : IGUI {
        DRASATOR.DTMLib.DTMBO Bo { get; }
        ParameterDataSet Dtm2DataSet { get; }
        DataSetManager DataSetManager { get; }
        DRASATOR.DeviceControlsLib.GuiDescription.Dtm2GuiDescriptor DtmGuiDescription { get; }
        /// <summary>
        /// The only settable member, so a views container can be attached or swapped after the
        /// manager exists.
        /// </summary>
        Dtm3Gui.Views.IViewsContainer ViewsContainer { get; set; }

        GuiParametersCollectionDescriptor GuiParametersCollection { get; }

        void PrepareToReleaseDtm2Component(IDtm2Component dtm2Component);

        IQuanevelFileServices QuanevelFileServices { get; }

        IOnlineServices OnlineServices { get; }

        GuiConfig GuiConfigurations { get; }
    }
}
