using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace Ixmetia.DTMKit.Engine
{
    /// <summary>
    /// Summary description for Serializer.
    /// </summary>
    internal class Serializer
    {

        /// <summary>
        /// Serializes an XML string from the supplied object reference.
        /// </summary>
        /// <param name="obj">The object to be serialized.</param>
        /// <returns>Returns an XML string.</returns>
        public static   string Pack(object obj)
        {
            try
            {
                
                MemoryStream mstream = new MemoryStream();
                XmlSerializer ser = new XmlSerializer(obj.GetType());
                XmlTextWriter writer = new XmlTextWriter(mstream, System.Text.Encoding.UTF8);

                
                ser.Serialize(writer, obj);
                // Flushes nothing. It only reads the stream back out of the writer.
                mstream = (MemoryStream)writer.BaseStream;
                // turn the byte array into a string
                string s = System.Text.Encoding.UTF8.GetString(mstream.ToArray());

                // Drops the XML declaration by cutting everything up to and including the "?>"
                // marker.
                int vindex = s.IndexOf("?>");
                vindex++;
                return s.Substring(vindex + 1, (s.Length - vindex - 1));

            }
            catch { return null; }

        }


        /// <summary>
        /// Deserializes an XML string into a new object of the specified type.
        /// </summary>
        /// <param name="s">The serialized XML string.</param>
        /// <param name="typ">The type of the object to be deserialized.</param>
        /// <returns>Returns the deserialized object.</returns>
        public static  object UnPack(string s, Type typ)
        {
            try
            {
                XmlSerializer ser = new XmlSerializer(typ);
                // create a memory stream from the string.
                MemoryStream mstream = new MemoryStream(
                    System.Text.Encoding.UTF8.GetBytes(s));


                // deserialize it
                return ser.Deserialize(mstream);
            }
            catch(Exception) { return null; }
        }
    }
}
