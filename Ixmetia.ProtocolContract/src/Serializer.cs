/*
 * Turns commands and other objects into indented XML text with NetDataContractSerializer and back;
 * this is the string form IHighlevelCommandExecuter.Execute takes and returns. Before
 * deserializing, CheckTypes scans the text once and rejects any factory type or any type outside
 * the set IsKnownType allows. Any exception while reading, including such a rejection, makes the
 * result null.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    /// <summary>
    /// *Very* strong .NET typed serialization.
    /// </summary>
    public class Serializer
    {
        #region Serialization
        /// <summary>
        /// Serialize high-level-command
        /// </summary>
        /// <param name="command">Command to serialize</param>
        /// <returns>serialized string</returns>
        public static string Serialize(Command command)
        {
            return DoSerialize(command);
        }

        /// <summary>
        /// Serialize object.
        /// </summary>
        /// <param name="o">Object to serialize.</param>
        /// <returns>serialized string</returns>
        public static string Serialize(object o)
        {
            return DoSerialize(o);
        }

        private static string DoSerialize(object o)
        {

            StringWriter sw = new StringWriter();

            // A null object yields an empty string.
            if (o != null)
            {
                // put everything into the string:
                XmlTextWriter bw = new XmlTextWriter(sw);
                // NetDataContractSerializer writes CLR type names into the XML, so Deserialize can
                // rebuild the exact subclass without being told the type.
                System.Runtime.Serialization.NetDataContractSerializer nsh = new System.Runtime.Serialization.NetDataContractSerializer();
                bw.Formatting = Formatting.Indented;
                nsh.WriteObject(bw, o);
            }

            return sw.ToString();
        }

        /// <summary>
        /// Deserialize object
        /// </summary>
        /// <param name="s">String to deserialize</param>
        /// <returns>Command</returns>
        public static Command Deserialize(string s)
        {
            // Null passes through; a readable object that is not a Command throws
            // InvalidCastException here.
            return (Command)DoDeserialize(s);
        }

        public static object DeserializeToObject(string s)
        {
            return DoDeserialize(s);
        }

        private static object DoDeserialize(string s)
        {            
            object o = null;

            try
            {
                // Null or empty input returns null, matching what Serialize produces for null.
                if (!string.IsNullOrEmpty(s))
                {
                    // A rejected type throws here, before deserialization starts; the catch below
                    // turns it into null.
                    CheckTypes(s);
                    MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(s));
                    System.Runtime.Serialization.NetDataContractSerializer b =
                            new System.Runtime.Serialization.NetDataContractSerializer();
                    o = b.Deserialize(ms);
                }
            }
            catch (Exception)
            {
            }
            return o;
        }

        private const string SerializationNamespace = "http://schemas.microsoft.com/2003/10/Serialization/";

        private static void CheckTypes(string s)
        {
            using (XmlReader reader = XmlReader.Create(new StringReader(s)))
            {
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    if (reader.GetAttribute("FactoryType", SerializationNamespace) != null)
                    {
                        throw new SerializationException("Unexpected factory type.");
                    }
                    string typeName = reader.GetAttribute("Type", SerializationNamespace);
                    if (typeName == null)
                    {
                        continue;
                    }
                    string assemblyName = reader.GetAttribute("Assembly", SerializationNamespace);
                    // Without an Assembly attribute, or with the value "0", the bare name is
                    // resolved by Type.GetType in the calling assembly and the core library.
                    Type type = (assemblyName == null || assemblyName == "0")
                        ? Type.GetType(typeName, false)
                        : Type.GetType(typeName + ", " + assemblyName, false);
                    if (type == null || !IsKnownType(type))
                    {
                        throw new SerializationException("Unexpected type " + typeName);
                    }
                }
            }
        }

        private static bool IsKnownType(Type type)
        {
            // Arrays are judged by element type, so Int64[][] passes as long.
            if (type.IsArray)
            {
                return IsKnownType(type.GetElementType());
            }
            // Every generic argument must pass, and then the open definition is checked:
            // List<Failure> passes because Failure is in this assembly and List<> is in
            // System.Collections.Generic.
            if (type.IsGenericType && !type.IsGenericTypeDefinition)
            {
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsKnownType(argument))
                    {
                        return false;
                    }
                }
                type = type.GetGenericTypeDefinition();
            }
            // Delegates fail even when declared in this assembly, since this check runs first.
            if (typeof(Delegate).IsAssignableFrom(type))
            {
                return false;
            }
            if (type.Assembly == typeof(Command).Assembly)
            {
                return true;
            }
            // Nullable<> matches as the open definition left by the generic step, so
            // Nullable<double> passes.
            if (type.IsPrimitive || type == typeof(string) || type == typeof(DateTime)
                || type == typeof(decimal) || type == typeof(Nullable<>))
            {
                return true;
            }
            // Anything else, such as TimeSpan or Guid, passes only if it is in the core library's
            // System.Collections.Generic namespace.
            return type.Assembly == typeof(object).Assembly && type.Namespace == "System.Collections.Generic";
        }
        #endregion
    }
}
