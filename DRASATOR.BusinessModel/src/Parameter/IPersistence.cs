/*
 * Pairs string serialization with deserialization for parameter data and for DTM init info. The
 * two read-only properties expose a compatibility version and a list of device instances under
 * Deserialized names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using DRASATOR.DeviceDescription;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.BusinessModel.Parameter
{
    public interface IPersistence
    {
        string DeserializedCompatibilityVersion { get; }
        ReadOnlyCollection<DeviceInstance> DeserializedDeviceInstances { get; }
        string SerializeParameterData();
        void DeserializeParameterData(string serializedString);
        string SerializeDtmInitInfo();
        void DeserializeDtmInitInfo(string serializedDtmInitInfo);
    }
}
