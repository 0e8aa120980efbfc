using System.Xml.Serialization;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;

namespace DRASATOR.DTMLib.Parameter
{
    /// <summary>
    /// DTMLib-specific implementation of the <see cref="Ixmetia.DTMKit.DeviceDescription.IParameter">IParameter Interface</see>. 
    /// Provides basic functionality like name, information, address and access rights for ParameterNumbers and ParameterStrings. 
    /// </summary>
    /// <remarks>
    /// It is meant as the base class for all parameters that may be read or written.  
    /// </remarks>
    public abstract class Parameter : Ixmetia.DTMKit.DeviceDescription.Parameter
    {
        /// <summary>
        /// Adds no behaviour of its own; both constructors only forward to the kit base class.
        /// </summary>
        protected Parameter(ILocalizationManager localization) : base(localization)
        {
        }

        /// <summary>
        /// The dependency overload passes the dependency on unchanged and sets no access rights
        /// here, unlike ParameterString and ValueParameter.
        /// </summary>
        protected Parameter(ILocalizationManager localization, Dependency dependency) : base(localization, dependency)
        {
        }
    }
}
