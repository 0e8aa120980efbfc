/*
 * Writes histogram and pump-state configurations to files as indented NetDataContractSerializer
 * XML, and reads them back. Both save paths share Serialize. Both load paths read the file text
 * and share DeserializeSerializedObject, which builds objects only through a binder that admits a
 * limited set of types. Deserialization failures are logged and yield null. File read and write
 * errors reach the caller.
 */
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

            // A null configuration gives an empty string, so an empty file is written; loading
            // that file returns null again.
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

        /// <summary>
        /// NetDataContractSerializer writes CLR type and assembly names into the XML, and
        /// ConfigurationBinder checks those names on load.
        /// </summary>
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

        /// <summary>
        /// The cast sits inside the try, so a file holding a pump-state configuration throws
        /// InvalidCastException here and is logged; the method then returns null.
        /// </summary>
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

        /// <summary>
        /// This mirrors the histogram reader: for empty text, an unbound type or a wrong-type cast,
        /// it returns null, and every failure is logged.
        /// </summary>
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

        /// <summary>
        /// Null or empty text returns null without creating a serializer. Otherwise the text is
        /// re-encoded as UTF-8 bytes for the stream.
        /// </summary>
        private static object DeserializeSerializedObject(string serializedObject)
        {
            object deserializedObject = null;

            if (!string.IsNullOrEmpty(serializedObject))
            {
                MemoryStream ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(serializedObject));
                NetDataContractSerializer s = new NetDataContractSerializer();
                // Only the configuration's own types are built; any other type named in the file is refused.
                s.Binder = new ConfigurationBinder();
                deserializedObject = s.Deserialize(ms);
            }

            return deserializedObject;
        }

        /// <summary>
        /// Binds the types of the configuration's assembly, primitives, string and the generic
        /// collections of mscorlib (each generic argument and array element type too); any other
        /// type throws before an object of it is built.
        /// </summary>
        private class ConfigurationBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // An assembly of "0" stands for mscorlib.
                Type type = assemblyName == "0" ? Type.GetType(typeName, false) : Type.GetType(typeName + ", " + assemblyName, false);
                // Both an unresolvable name and a type outside the allowed set throw here, and the
                // callers' catch turns this into a logged null.
                if (type == null || !IsConfigurationType(type))
                {
                    throw new SerializationException("Unexpected type " + typeName);
                }
                return type;
            }

            /// <summary>
            /// Example: List&lt;HistogramConfiguration&gt;[] is accepted. The array leads to the
            /// element type List&lt;HistogramConfiguration&gt;. Its argument lies in the
            /// configuration assembly, and its definition List&lt;&gt; lies in mscorlib's
            /// System.Collections.Generic. Dictionary&lt;string, Action&gt; is rejected because
            /// Action is a delegate.
            /// </summary>
            private static bool IsConfigurationType(Type type)
            {
                if (type.IsArray)
                {
                    return IsConfigurationType(type.GetElementType());
                }
                if (type.IsGenericType && !type.IsGenericTypeDefinition)
                {
                    foreach (Type argument in type.GetGenericArguments())
                    {
                        if (!IsConfigurationType(argument))
                        {
                            return false;
                        }
                    }
                    // Once every argument has passed, only the generic definition is tested, so
                    // List<int> passes through List<>.
                    type = type.GetGenericTypeDefinition();
                }
                // Delegates are refused even when declared in the configuration assembly.
                if (typeof(Delegate).IsAssignableFrom(type))
                {
                    return false;
                }
                return type.Assembly == typeof(HistogramConfiguration).Assembly
                    || type.IsPrimitive || type == typeof(string)
                    || (type.Assembly == typeof(object).Assembly && type.Namespace == "System.Collections.Generic");
            }
        }

        #endregion
    }


}
