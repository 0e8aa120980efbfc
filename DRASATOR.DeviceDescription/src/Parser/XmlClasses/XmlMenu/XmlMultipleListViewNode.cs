/*
 * A parameter node that assigns other nodes to views. Each Assignment names a node by NodeIDRef
 * and says whether it is visible by default, and MaxNumberOfAllowedViews limits the number of
 * views.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu
{
    /// <summary>
    /// The class does not derive from XmlBaseClass, so Validate walks the Assignments list without
    /// checking its items.
    /// </summary>
    [Serializable]
    public class XmlMultipleViewNodeAssignmentType
    {
        [XmlAttribute]
        public bool DefaultVisible { get; set; }
        [XmlAttribute("NodeIDRef")]
        public string NodeIdRef { get; set; }
    }

    [Serializable]
    public class XmlMultipleListViewNode : XmlParameterMenuNode, ILinkedDTMFunction
    {
        [XmlAttribute("LinkDTMFunction")]
        public string LinkedDTMFunction { get; set; }

        [XmlAttribute]
        public int MaxNumberOfAllowedViews { get; set; }

        /// <summary>
        /// Assignment elements sit directly under the node and are collected into the list.
        /// </summary>
        [XmlElement("Assignment")]
        public List<XmlMultipleViewNodeAssignmentType> Assignments { get; set; }
    }
}
