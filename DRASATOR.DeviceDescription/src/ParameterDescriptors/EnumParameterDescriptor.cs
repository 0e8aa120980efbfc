using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using DRASATOR.DeviceDescription.DataObjectDescriptors;
using DRASATOR.DeviceDescription.Dependency;
using Ixmetia.Common.Localization;

namespace DRASATOR.DeviceDescription.ParameterDescriptors
{
    /// <summary>
    /// Enum parameter descriptor.
    /// </summary>
    [Serializable]
    [DataContract]
    public class EnumParameterDescriptor : ParameterDescriptor
    {
        /// <summary>
        /// The dictionaries are set only here, because their setters are private.
        /// </summary>
        public EnumParameterDescriptor()
        {
            EnumerationItemLabels = new Dictionary<string, Label>();
            EnumerationItemReadDependencies = new Dictionary<string, DependenciesDescriptor>();
            // These dictionaries are keyed by enumeration ordinal string.
            StringDataObjectByOrdinalRef = new Dictionary<string, StringDataObjectDescriptor>();
        }

        /// <summary>
        /// Gets the enumeration item labels.
        /// </summary>
        /// <value>The enumeration item labels.</value>
        [DataMember]
        public Dictionary<string, Label> EnumerationItemLabels { get; private set; }

        /// <summary>
        /// Gets the enumeration item read dependencies.
        /// </summary>
        /// <value>The enumeration item read dependencies.</value>
        [DataMember]
        public Dictionary<string, DependenciesDescriptor> EnumerationItemReadDependencies { get; private set; }

        /// <summary>
        /// Gets the string data object by ordinal ref.
        /// </summary>
        /// <value>The string data object by ordinal ref.</value>
        [DataMember]
        public Dictionary<string, StringDataObjectDescriptor> StringDataObjectByOrdinalRef { get; private set; }
    }
}
