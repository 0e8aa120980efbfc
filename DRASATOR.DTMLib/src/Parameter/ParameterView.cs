using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Localisation;
using Label = Ixmetia.Common.Localization.Label;

namespace DRASATOR.DTMLib.Parameter
{
    /// <summary>
    /// Base class for all views
    /// </summary>
    public abstract class ParameterView : Ixmetia.DTMKit.DeviceDescription.ParameterView
    {
        /// <summary>
        /// Base constructor for all parameter views
        /// </summary>
        /// <param name="name"></param>
        /// <param name="label"></param>
        /// <param name="ident"></param>
        public ParameterView(string name, Label label, Label ident) : base(name, label, ident)
        {
        }
    }
}
