/*
 * Bundles a parameter collection with an online manager that handles device I/O requests.
 */
namespace Ixmetia.IDTMKit2.Kernel
{
	public interface IBO
	{
		IParameters Parameters { get; }
		IOnlineManager OnlineManager { get; }
	}
}
