/*
 * Component that groups the six online services used by the online commands, an online flag, and
 * the cyclic updater whose registration changes the cyclic upload commands watch.
 */
using DRASATOR.DTMLib.Communication.CyclicUpdateManager;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Services.Online
{
    public interface IOnlineServices : Ixmetia.DTMKit.IDtm2Component {
		ConnectService ConnectService { get; }
		DisconnectService DisconnectService { get; }
		UploadService UploadService { get; }
		DownloadService DownloadService { get; }
		StartCyclicUploadService StartCyclicUploadService { get; }
		StopCyclicUploadService StopCyclicUploadService { get; }
		bool IsOnline { get; }
		ICyclicUpdater CyclicUpdater { get; }
	}
}
