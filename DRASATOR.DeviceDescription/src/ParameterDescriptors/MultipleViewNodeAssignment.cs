using System;
using System.Runtime.Serialization;
using DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu;

namespace DRASATOR.DeviceDescription.ParameterDescriptors
{
    /// <summary>
    /// Multiple view node assignment.
    /// </summary>
    [Serializable]
    [DataContract]
    public class MultipleViewNodeAssignment
    {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="MultipleViewNodeAssignment"/> is default visible.
        /// </summary>
        /// <value><c>true</c> if default visible; otherwise, <c>false</c>.</value>
        [DataMember]
        public bool DefaultVisible
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the node id ref.
        /// </summary>
        /// <value>The node id ref.</value>
        [DataMember]
        public string NodeIdRef
        {
            // Refers to a menu node by its ID.
            get;
            set;
        }
    }
}
