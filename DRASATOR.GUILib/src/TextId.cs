/*
 * Identifies three texts: project data set, default data set and ignore device.
 */
namespace DRASATOR.GUILib
{
    public enum TextId
    {
        ProjectDataSet,
        DefaultDataSet,
        IgnoreDevice
    }
}
