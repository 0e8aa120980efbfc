/*
 * Holds a builder whose only method reports success and does nothing else.
 */
namespace Ixmetia.DTMKit.DeviceDescription
{
    // Helper class.
    class ParameterChannelsBuilder
    {

        public bool BuildParameterChannels()
        {
            return true;
        }

    }
}
