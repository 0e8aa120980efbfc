/*
 * Lists execution triggers around parameter upload and download, on DTM load and unload, and on
 * device connect and disconnect. Each XmlEnum attribute has no name, so the member name itself is
 * the XML text.
 */
using System;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlModule
{
    [Serializable]
    public enum XmlExecutionTriggerType
    {
        [XmlEnum] AfterParameterUpload,
        [XmlEnum] AfterParameterDownload,
        [XmlEnum] BeforeParameterUpload,
        [XmlEnum] BeforeParameterDownload,
        [XmlEnum] OnDTMLoad,
        [XmlEnum] OnDTMUnload,
        [XmlEnum] OnDeviceConnect,
        [XmlEnum] OnDeviceDisconnect
    }
}
