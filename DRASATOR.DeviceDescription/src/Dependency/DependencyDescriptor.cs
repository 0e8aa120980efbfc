using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixmetia.Common.Remoting;

namespace DRASATOR.DeviceDescription.Dependency
{
    /// <summary>
    /// Describes a generic dependency (consisting of one or more conditions and a link type)
    /// describing the behavior of a dependent element (e.g. MenuDescriptor)
    /// </summary>
    [Serializable]
    [DataContract]
    public class DependencyDescriptor : RemotingObject
    {
        #region Constructor

        /// <summary>
        /// The conditions list starts empty, and the link type defaults to And, the same as
        /// DependenciesDescriptor.
        /// </summary>
        public DependencyDescriptor()
        {
            Conditions = new List<DependencyConditionDescriptor>();
            LinkType = DependencyLinkType.And;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Collection of conditions describing a single dependency.
        /// They are linked together according to the link type of this dependency descriptor.
        /// </summary>
        [DataMember]
        public List<DependencyConditionDescriptor> Conditions { get; private set; }

        /// <summary>
        /// The link type describes how the conditions of a dependency are linked together.
        /// Possible values: And | Or | Never
        /// </summary>
        [DataMember]
        public DependencyLinkType LinkType { get; set; }

        #endregion
    }
}
