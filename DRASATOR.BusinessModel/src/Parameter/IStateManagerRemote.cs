/*
 * Exposes a remote menu group descriptor and accepts parameters one at a time through
 * AddParameter.
 */
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.ParameterDescriptors;

namespace DRASATOR.BusinessModel.Parameter
{
    public interface IStateManagerRemote
    {
        MenuGroupDescriptor RemoteMenuGroupDescriptor { get; }
        void AddParameter(ParameterDescriptor parameter);
    }
}
