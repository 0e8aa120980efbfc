using System;
using System.Text;
using System.Xml.Serialization;
using System.IO;

namespace DRASATOR.DlStKit.BaseLib.XML
{
    /// <summary>
    /// CLASSNAME      : XMLGenerics\n
    /// FUNCTIONALITY  : Class, generic class to load or store contents of a class to a file.\n
    /// REQUIREMENT    :\n
    /// ASSUMPTION     : The class that is to be loaded or stored must support the serializable interface
    /// </summary>
    public class XMLGenerics<T>
    {
        /// <summary>
        /// Loads an object of type T from the given XML file.
        /// </summary>
        /// <param name="TypeClass">The object to be loaded</param>
        /// <param name="FileName">The file to load object from</param>
        /// <returns>T</returns>
        public static T LoadXML(T TypeClass, string FileName)
        {
            // Stays default(T), which is null for reference types, when the file is missing or
            // cannot be read. Callers must check the result before using it.
            T tTempClass = default(T);

            try
            {
                if (System.IO.File.Exists(FileName) == true)
                {
                    System.IO.TextReader oTextReader;
                    // The file is always read as UTF-8, whatever encoding the XML declaration
                    // names.
                    oTextReader = new System.IO.StreamReader(FileName, System.Text.Encoding.UTF8);
                    System.Xml.Serialization.XmlSerializer mySerializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                    tTempClass = (T)mySerializer.Deserialize(oTextReader);
                    oTextReader.Close();
                }
            }
            catch (Exception ex1)
            {
                // Failures are only traced and never rethrown, so a missing file and a corrupt
                // file look the same to the caller.
                TraceLog(ex1);
            }
            return tTempClass;
        }

        public static int StoreXML(T TypeClass, string FileName)
        {
            // Returns -1 on any exception and 0 only once serialization has completed.
            int Result = -1; 
            try
            {
                System.Xml.Serialization.XmlSerializer mySerializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                // FileMode.Create truncates an existing file. FileShare.None keeps other readers
                // and writers out until Close.
                Stream sFStream = new FileStream(FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write,System.IO.FileShare.None);
                mySerializer.Serialize(sFStream, TypeClass);
                sFStream.Close();
                Result = 0;
            }
            catch (Exception ex)
            {
                TraceLog(ex);
            }

            return Result;
        }

        /// <summary>
        /// Traces the message of each exception in the inner chain. Each inner message is preceded
        /// by an "InnerException:" line.
        /// </summary>
        public static void TraceLog(Exception ex)
        {
            System.Diagnostics.Trace.WriteLine(ex.Message);
            if (ex.InnerException != null)
            {
                System.Diagnostics.Trace.WriteLine("InnerException:");
                TraceLog(ex.InnerException);
            }
        }
    }
}
