using DRASATOR.IDTMLib.DtmFunctions;
using DRASATOR.IDTMLib.DtmFunctions.Histogram;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using Ixmetia.DTMKit.Trace;

namespace DRASATOR.LevelControlLib.Configuration
{
    public class Serializer
    {
        #region Public Methods

        public static void SerializeToFile(HistogramConfiguration histogramConfiguration, string filepath)
        {

            string s = Serialize(histogramConfiguration);
            File.WriteAllText(filepath, s);

        }

        public static void SerializeToFile(PumpstateConfiguration pumpstateConfiguration, string filepath)
        {
            string s = Serialize(pumpstateConfiguration);
            File.WriteAllText(filepath, s);
        }

        #endregion


        #region Private Methods

        private static string Serialize(object configurationObject)
        {
            StringWriter sw = new StringWriter();

            if (configurationObject != null)
            {
                XmlTextWriter writer = new XmlTextWriter(sw);
                writer.Formatting = Formatting.Indented;


                NetDataContractSerializer s = new NetDataContractSerializer();
                s.WriteObject(writer, configurationObject);

            }

            return sw.ToString();
        }

        #endregion

        #region Deserializing

        public static HistogramConfiguration DeserializeHistogramConfigurationFromFile(string filepath)
        {
            return DeserializeHistogramConfiguration(File.ReadAllText(filepath));
        }

        private static HistogramConfiguration DeserializeHistogramConfiguration(string s)
        {
            HistogramConfiguration result = null;

            try
            {
                if (!string.IsNullOrEmpty(s))
                {
                    result = (HistogramConfiguration)DeserializeSerializedObject(s);
                }
            }
            catch (Exception ex)
            {
                KitLogger.GetErrorLogger().Error("Error on deserializing histogram configuration.", ex);
            }

            return result;
        }

        public static PumpstateConfiguration DeserializePumpStateConfigurationFromFile(string filepath)
        {
            return DeserializePumpStateConfiguration(File.ReadAllText(filepath));
        }

        private static PumpstateConfiguration DeserializePumpStateConfiguration(string s)
        {
            PumpstateConfiguration result = null;

            try
            {
                if (!string.IsNullOrEmpty(s))
                {
                    result = (PumpstateConfiguration)DeserializeSerializedObject(s);
                }
            }
            catch (Exception ex)
            {
                KitLogger.GetErrorLogger().Error("Error on deserializing pumpstate configuration.", ex);
            }

            return result;
        }

        private static object DeserializeSerializedObject(string serializedObject)
        {
            object deserializedObject = null;

            if (!string.IsNullOrEmpty(serializedObject))
            {
                MemoryStream ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(serializedObject));
                NetDataContractSerializer s = new NetDataContractSerializer();
                deserializedObject = s.Deserialize(ms);
            }

            return deserializedObject;
        }

        #endregion
    }


}
