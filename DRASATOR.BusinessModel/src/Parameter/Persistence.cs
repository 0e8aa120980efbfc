/*
 * Converts parameter values and the device instance setup between the parameter manager and XML
 * strings, using XmlSerializer. SerializeParameterData and DeserializeParameterData move a flat
 * list of value entries out of and back into the global instance data set. Each entry is tagged
 * with an internal id and a device address. SerializeDtmInitInfo writes the compatibility version
 * and the device instances. DeserializeDtmInitInfo only parses them into the Deserialized
 * properties, which a caller reads afterwards. All XML goes through shared helpers that strip the
 * XML declaration on output and put it back before parsing.
 */
namespace DRASATOR.BusinessModel.Parameter
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.IO;
  using System.Linq;
  using System.Text;
  using System.Xml.Serialization;

  using DRASATOR.DeviceDescription;

  using Ixmetia.DTMKit.Engine;

  public class Persistence : IPersistence
  {
    /// <summary>
    /// The exact declaration text, newline included, that RemovePrefixXmlDoc strips from serializer
    /// output and DeserializeObjectFromXml prepends before parsing.
    /// </summary>
    private static readonly string PREFIX_XML_DOC = "<?xml version=\"1.0\"?>" + Environment.NewLine;

    private readonly IParameterManager mParameterManager;

    private readonly IKernel mKernel;

    /// <summary>
    /// Address and serial number given to the fallback device instance that DeserializeDtmInitInfo
    /// creates when the init info lists no devices.
    /// </summary>
    public const int DeviceAddress = 0;

    public const string DefaultSerialNumber = "0000000000000000";

    public Persistence(IParameterManager parameterManager, IKernel kernel)
    {
      this.mParameterManager = parameterManager;
      this.mKernel = kernel;
      // Starts empty rather than null, so anything read before DeserializeDtmInitInfo runs is an
      // empty collection. DeserializedCompatibilityVersion stays null until then.
      this.DeserializedDeviceInstances = new ReadOnlyCollection<DeviceInstance>(new List<DeviceInstance>());
    }

    #region IPersistence Members

    public string DeserializedCompatibilityVersion { get; private set; }

    public ReadOnlyCollection<DeviceInstance> DeserializedDeviceInstances { get; private set; }

    public string SerializeParameterData()
    {
      var xmlDataObjects = new XMLDataObjects();
      // Only up/downloadable data objects are written. The list is materialized once and reused
      // for every device instance.
      var dataObjects = ParameterManager.GetUpDownloadableDataObjects(this.mParameterManager.DataObjects).ToList();

      for (int index = 0; index < this.mParameterManager.DeviceInstances.Count; index++)
      {
        IParameterDataSet deviceDataSet = this.mParameterManager.GlobalInstanceDataSet.GetDeviceDataSet(this.mParameterManager.DeviceInstances[index]);

        foreach (DataObjectDescriptor dataObject in dataObjects)
        {
          // Global-domain values are emitted only for the first device instance, so each appears
          // once, tagged with that instance's address. Example: two instances and three objects,
          // one of them global, give 3 + 2 = 5 entries.
          if (index > 0 && dataObject.Domain == Domain.Global)
          {
            continue;
          }

          object dataObjectValue = deviceDataSet.GetValue(dataObject);
          string value = this.GetNormalizedValue(dataObjectValue);

          var xmlDataObject = new XMLDataObject((uint)dataObject.InternalId, value, this.mParameterManager.DeviceInstances[index].DeviceAddress);
          xmlDataObjects.DataObjects.Add(xmlDataObject);
        }
      }

      return SerializeObjectToXml(xmlDataObjects);
    }

    /// <summary>
    /// Ushort lists and uint arrays become semicolon-separated text. Anything else goes through
    /// Convert.ToString, which yields an empty string for null.
    /// </summary>
    private string GetNormalizedValue(object dataObjectValue)
    {
      if (dataObjectValue is List<ushort> list)
      {
        return SemicolonSeparatedValues.ToString(list);
      }

      if (dataObjectValue is uint[] array)
      {
        return SemicolonSeparatedValues.ToString(array);
      }
      else
      {
        return Convert.ToString(dataObjectValue);
      }
    }

    public void DeserializeParameterData(string serializedString)
    {
      // Renames elements called InternalID to InternalId by plain text replacement. XmlSerializer
      // matches element names case-sensitively, so this lets such input bind to the InternalId
      // property.
      string replacedString = ReplaceXMLElementNames(serializedString, "InternalID", "InternalId");

      XMLDataObjects xmlDataObjects = DeserializeObjectFromXml<XMLDataObjects>(replacedString);

      // -1 forces the device lookup on the first entry. After that the lookup reruns only when the
      // address changes, so consecutive entries for one device share a single search.
      var currentDeviceAddress = -1;
      DeviceInstance deviceInstance = null;
      var throwError = false;

      // A failing entry is logged and flagged but does not stop the loop, so the remaining entries
      // are still applied.
      foreach (XMLDataObject xmlDataObject in xmlDataObjects.DataObjects)
      {
        try
        {
          if (xmlDataObject.DeviceAddress != currentDeviceAddress)
          {
            currentDeviceAddress = xmlDataObject.DeviceAddress;
            // When no instance has this address, deviceInstance stays null and that null is passed
            // on to SetValueFromDevice.
            deviceInstance =
              this.mParameterManager.DeviceInstances.FirstOrDefault(x => x.DeviceAddress == currentDeviceAddress);
          }

          DataObjectDescriptor dataObject = this.mParameterManager.GetDataObject(xmlDataObject.InternalId);
          if (dataObject != null)
          {
            this.mParameterManager.GlobalInstanceDataSet.SetValueFromDevice(
              dataObject,
              deviceInstance,
              xmlDataObject.Value);
          }
          else
          {
            const string ErrorMessage = "Can't find data object for internal id '{0}'.";
            string error = string.Format(ErrorMessage, xmlDataObject.InternalId);
            this.mKernel.Logging.LogError(error);
            throwError = true;
          }
        }
        catch (Exception exception)
        {
          string errorMessage =
            string.Format("Unknown exception when setting data object with internal id '{0}'.", xmlDataObject.InternalId);
          this.mKernel.Logging.LogError(errorMessage, exception);
          throwError = true;
        }
      }

      // The kernel is told once, after all entries, with a localized message, however many entries
      // failed.
      if (throwError)
      {
        this.mKernel.OnError(this.mKernel.Localization.GetResString(Config.StringResource + "ERR_TEXT_PERSISTENCE_PARAMETERS_COULD_NOT_BE_LOADED"));
      }
    }

    public string SerializeDtmInitInfo()
    {
      var xmlDeviceInstances = new List<XMLDeviceInstance>();
      foreach (DeviceInstance deviceInstance in this.mParameterManager.DeviceInstances)
      {
        // The XML copy mirrors the device instance's two flags, address, detection and serial
        // number.
        var xmlDeviceInstance = new XMLDeviceInstance(deviceInstance.IsDirectlyConnected, deviceInstance.IsMainControl)
        {
          DeviceAddress = deviceInstance.DeviceAddress,
          DeviceDetection = deviceInstance.DeviceDetection,
          SerialNumber = deviceInstance.SerialNumber
        };
        xmlDeviceInstances.Add(xmlDeviceInstance);
      }

      var xmlDtmInitInfo = new XMLDtmInitInfo
      {
        CompatibilityVersion = this.mParameterManager.CompatibilityVersion,
        DeviceInstances = xmlDeviceInstances,

      };
      return SerializeObjectToXml(xmlDtmInitInfo);
    }

    public void DeserializeDtmInitInfo(string serializedDtmInitInfo)
    {
      // Parsed values are only stored in the Deserialized properties; nothing is applied to the
      // parameter manager here. Both properties are assigned last, so if parsing throws they keep
      // their earlier values.
      XMLDtmInitInfo xmlDtmInitInfo = DeserializeObjectFromXml<XMLDtmInitInfo>(serializedDtmInitInfo);

      var deviceInstances = new List<DeviceInstance>();
      foreach (XMLDeviceInstance xmlDeviceInstance in xmlDtmInitInfo.DeviceInstances)
      {
        var deviceInstance = new DeviceInstance(xmlDeviceInstance.IsDirectlyConnected, xmlDeviceInstance.IsMainControl)
        {
          DeviceAddress = xmlDeviceInstance.DeviceAddress,
          DeviceDetection = xmlDeviceInstance.DeviceDetection,
          SerialNumber = xmlDeviceInstance.SerialNumber
        };
        deviceInstances.Add(deviceInstance);
      }

      // An empty device list is replaced by one directly connected main control at DeviceAddress
      // with DefaultSerialNumber. DeviceDetection is left unset, and callers always get at least
      // one instance.
      if (!deviceInstances.Any())
      {
        // To use DTM without IDM these params are set to the main controls id
        var deviceInstance = new DeviceInstance(true, true)
        {
          DeviceAddress = Persistence.DeviceAddress,
          SerialNumber = Persistence.DefaultSerialNumber,
        };

        deviceInstances.Add(deviceInstance);
      }

      this.DeserializedCompatibilityVersion = xmlDtmInitInfo.CompatibilityVersion;
      this.DeserializedDeviceInstances = new ReadOnlyCollection<DeviceInstance>(deviceInstances);
    }
    #endregion

    /// <summary>
    /// XmlSerializer reads from a stream, so the string is written through a StreamWriter into
    /// memory. The stream is rewound to position 0 before reading; otherwise reading would start at
    /// its end.
    /// </summary>
    private static TObjectToDeserialize DeserializeObjectFromXml<TObjectToDeserialize>(string serializedString)
    {
      serializedString = PREFIX_XML_DOC + serializedString;
      var xmlSerializer = new XmlSerializer(typeof(TObjectToDeserialize));
      object xmlDataObject;
      using (var memoryStream = new MemoryStream())
      using (var streamWriter = new StreamWriter(memoryStream))
      {
        streamWriter.Write(serializedString);
        streamWriter.Flush();
        memoryStream.Position = 0;
        xmlDataObject = xmlSerializer.Deserialize(memoryStream);
      }

      return (TObjectToDeserialize)xmlDataObject;
    }

    private static string SerializeObjectToXml<TObjectToSerialize>(TObjectToSerialize objectToSerialize)
    {
      string result;
      var xmlSerializer = new XmlSerializer(typeof(TObjectToSerialize));
      using (var memoryStream = new MemoryStream())
      {
        xmlSerializer.Serialize(memoryStream, objectToSerialize);
        // The serialized bytes are decoded as UTF-8 before the declaration is stripped.
        result = Encoding.UTF8.GetString(memoryStream.ToArray());
      }

      result = RemovePrefixXmlDoc(result);

      return result;
    }

    private static string RemovePrefixXmlDoc(string result)
    {
      // Replace removes every exact occurrence of PREFIX_XML_DOC. A declaration in any other form
      // stays in the string.
      return result.Replace(PREFIX_XML_DOC, "");
    }

    /// <summary>
    /// Plain string replacement of bare opening and closing tags only. A tag that carries
    /// attributes or is self-closing does not match.
    /// </summary>
    private static string ReplaceXMLElementNames(string xmlStringWithElementNamesToReplace, string elementNameToReplace, string replacementElementName)
    {
      return xmlStringWithElementNamesToReplace
        .Replace("<" + elementNameToReplace + ">", "<" + replacementElementName + ">")
        .Replace("</" + elementNameToReplace + ">", "</" + replacementElementName + ">");
    }
  }

  public class XMLDtmInitInfo
  {
    /// <summary>
    /// The list is created here so an object built in code serializes with an empty list rather
    /// than none.
    /// </summary>
    public XMLDtmInitInfo()
    {
      this.DeviceInstances = new List<XMLDeviceInstance>();
    }

    public string CompatibilityVersion { get; set; }

    public List<XMLDeviceInstance> DeviceInstances { get; set; }
  }

  public class XMLDeviceInstance
  {
    /// <summary>
    /// Parameterless constructor for XmlSerializer when reading. The other constructor sets the two
    /// flags copied from a DeviceInstance.
    /// </summary>
    public XMLDeviceInstance()
    {
    }

    public XMLDeviceInstance(bool isDirectlyConnected, bool isMainControl)
    {
      this.IsDirectlyConnected = isDirectlyConnected;
      this.IsMainControl = isMainControl;
    }

    public int DeviceAddress { get; set; }

    public string DeviceDetection { get; set; }

    public string SerialNumber { get; set; }
    
    public bool IsDirectlyConnected { get; set; }

    public bool IsMainControl { get; set; }
  }

  public class XMLDataObject
  {
    public XMLDataObject()
    {
    }

    /// <summary>
    /// Used when writing values; DeserializeParameterData relies on the InternalId element name
    /// this produces.
    /// </summary>
    public XMLDataObject(uint internalId, string value, int deviceAddress)
    {
      this.InternalId = internalId;
      this.Value = value;
      this.DeviceAddress = deviceAddress;
    }
    
    public uint InternalId { get; set; }

    public string Value { get; set; }

    public int DeviceAddress { get; set; }
  }

  public class XMLDataObjects
  {
    public XMLDataObjects()
    {
      this.DataObjects = new List<XMLDataObject>();
    }

    public List<XMLDataObject> DataObjects { get; set; }
  }
}
