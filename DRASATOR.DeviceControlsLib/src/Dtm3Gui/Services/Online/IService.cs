/*
 * Minimal service interface: an IsEnabled flag and an Execute that returns a bool.
 */
namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Services.Online {
	public interface IService {
		bool IsEnabled { get; }
		bool Execute();
	}
}
