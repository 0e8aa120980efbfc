/*
 * Maps one Device element to its modules; XmlDeviceDescription.InitXmlDevices scans them for the
 * first menu.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using DRASATOR.DeviceDescription.Parser.XmlClasses.XmlModule;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses
{
    [Serializable]
    public class XmlDevice : XmlBaseClass
    {
        /// <summary>
        /// Module elements sit directly under Device with no wrapper, and Required rejects a null
        /// array.
        /// </summary>
        [Required]
        [System.Xml.Serialization.XmlElement("Module")]
        public XmlModule.XmlModule[] Module { get; set; }
    }
}
