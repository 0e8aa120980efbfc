/*
 * Finds a parameter by string id or by device index and address, or returns them as an array.
 */
namespace Ixmetia.IDTMKit2.Kernel
{
	public interface IParameters
	{
		IParameter GetParameter(string id);
		IParameter GetParameter(int deviceIndex, int address);
		IParameter[] GetParameters();
	}
}
