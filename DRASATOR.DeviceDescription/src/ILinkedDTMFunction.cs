/*
 * Lets an implementer expose a readable and writable LinkedDTMFunction string.
 */
namespace DRASATOR.DeviceDescription
{
    public interface ILinkedDTMFunction
    {
        string LinkedDTMFunction { get; set; }
    }
}
