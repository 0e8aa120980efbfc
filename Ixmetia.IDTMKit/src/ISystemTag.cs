/*
 * Exposes a read-only system tag string for the implementing object.
 */
namespace Ixmetia.IDTMKit
{
    public interface ISystemTag
    {
        string SystemTag { get; }
    }
}
