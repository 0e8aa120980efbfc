using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixmetia.Common.Remoting;

namespace DRASATOR.DeviceDescription.Dependency
{
    /// <summary>
    /// Describes a set of dependencies considering their link type.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DependenciesDescriptor : RemotingObject
    {
        /// <summary>
        /// The default link type is And. The list starts empty, so callers can add to it at once
        /// because the setter is private.
        /// </summary>
        public DependenciesDescriptor()
        {
            LinkType = DependencyLinkType.And;
            Dependencies = new List<DependencyDescriptor>();
        }

        #region Properties

        /// <summary>
        /// The link type describes how the dependencies of a set are linked together.
        /// Possible values: And | Or | Never
        /// </summary>
        [DataMember]
        public DependencyLinkType LinkType { get; set; }


        /// <summary>
        /// Collection of dependencies which are linked together according to their LinkType.
        /// </summary>
        [DataMember]
        public List<DependencyDescriptor> Dependencies { get; private set; }

        #endregion
    }
}
