/*
 * Chooses a layout, with Default at 0 and so the zero value.
 */
namespace DRASATOR.DeviceDescription.ParameterDescriptors
{
    public enum DisplayType
    {
        Default,
        Subtree,
        Horizontal,
        Vertical
    }
}
