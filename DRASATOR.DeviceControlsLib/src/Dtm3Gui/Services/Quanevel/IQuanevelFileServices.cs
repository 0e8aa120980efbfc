/*
 * Component that exposes the save-project service which ExecuteSaveProject wraps.
 */
namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Services.Quanevel
{
    public interface IQuanevelFileServices : Ixmetia.DTMKit.IDtm2Component
    {
        SaveProjectService SaveProjectService { get; }
    }
}
