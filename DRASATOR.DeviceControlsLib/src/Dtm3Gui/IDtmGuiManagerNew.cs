/*
 * Interface that the commands cast their IGUI to. It exposes the business object with its kernel,
 * the data sets, the GUI description, the views container and dispatcher, and the GUI parameter
 * collection. It also gives access to the online and Quanevel file services, the GUI configuration
 * and the firmware zip manager. ViewsContainer and Dispatcher are its only settable members.
 */
using DRASATOR.DTMLib;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Services.Quanevel;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Views;
using DRASATOR.DTMLib.Firmware;
using Ixmetia.Common.Dispatching;
using Ixmetia.DTMKit;
using Ixmetia.GUILib;
using DTMBO = DRASATOR.DTMLib.DTMBO;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui
{
    public interface IDtmGuiManagerNew : IGUI
    {
        DTMBO Bo { get; }
        BusinessModel.Parameter.IGlobalParameterDataSet Dtm2DataSet { get; }
        DataSetManagerNew DataSetManager { get; }
        DRASATOR.DeviceControlsLib.GuiDescription.Dtm2GuiDescriptor DtmGuiDescription { get; }
        IViewsContainer ViewsContainer { get; set; }
        IDispatcher Dispatcher { get; set; }
        GuiDescription.GuiParameters.GuiParametersCollectionDescriptor GuiParametersCollection { get; }
        void PrepareToReleaseDtm2Component(IDtm2Component dtm2Component);
        IQuanevelFileServices QuanevelFileServices { get; }
        Services.Online.IOnlineServices OnlineServices { get; }
        GuiConfig GuiConfigurations { get; }
        FirmwareZipfileManager FirmwareZipFileManager { get; }
    }
}
