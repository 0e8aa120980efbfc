using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.Serialization;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.ErrorHandling;

namespace Ixmetia.DTMKit.Engine
{
    /// <summary>
    /// Summary description for Persistence.
    /// </summary>
    /// <remarks>
    /// This interface supporting object connects to the Main SCT load and 
    /// save methods to write out the state of the object.
    /// </remarks>
    public class Persistence : Handler
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="bo"></param>
        public Persistence(DTMBObase bo) : base(bo) { }

        /// <summary>
        /// Emit initialize protocol datastoring..
        /// </summary>
        public virtual void InitNew()
        {
            BO.Kernel.NewState(Ixmetia.DTMKit.FDT.DTMState.NewCreated);
        }

        /// <summary>
        /// Loads and initializes the object from a stream.
        /// </summary>
        /// <param name="pb">The stream to load from.</param>
        /// <returns>Returns true if the operation is successful.</returns>
        public virtual bool Load(UCOMIStream pb)
        {

            // Load expects the same record order that Save writes: core data, then parameters,
            // then the device's own OnLoad data, then functions.
            string xmldata = "";
            // The first record is the core data holding the device type.
            Load(pb, ref xmldata);
            // Extract the Core DTM Data - which allows the Kernel to be initialized
            // this data is used by the IDeviceType interface of the BO
            Ixmetia.DTMKit.FDT.DTMDeviceType typ = null;
            // The kernel needs the device type before anything else can be set up.
            ExtractCoreData(xmldata, ref typ);
            if (typ == null)
                throw new Ixmetia.DTMKit.ErrorHandling.KitException("no device type");
            BO.Kernel.Configuration.DeviceType = typ;
            BO.Kernel.OnDeviceTypeLoaded();

            // Extract device parameters data..
            xmldata = "";
            // This reuses xmldata for the parameter record. ExtractParamData then replaces it with
            // the inner XML of the Params node, or leaves it as the whole record if that node is
            // missing.
            Load(pb, ref xmldata);
            ExtractParamData(ref xmldata);
            // this gives a chance for a device to stuff in its own data..
            if (!OnLoad(pb)) return false;


            // Extract function associated data
            string funcdata = "";
            Load(pb,ref funcdata);
            ExtractFunctionsData(ref funcdata);

            // Configure the kernel with the Core DTM Data - which allows the Kernel to be initialized
            // this data is used by the IDeviceType interface of the BO.
            BO.Kernel.ConfigDevicetype();
            //  Deseralize parameters will setup application data inside the dtm
            BO.Kernel.Parameters.DeSerialize(xmldata);

            // Assign functions data to the functions
            AssignFunctionData(funcdata);
            // Switch transient state to existing.
            BO.Kernel.NewState(Ixmetia.DTMKit.FDT.DTMState.ExistingCreated);
            // Reached only after every record has been read and the state has moved to
            // ExistingCreated.
            return true;
        }

        /// <summary>
        /// Saves the object and its private data.
        /// </summary>
        /// <param name="pb">The stream to save to.</param>
        /// <returns>True if the operation is successful.</returns>
        public virtual bool Save( UCOMIStream pb)
        {
            // The write order must match the read order in Load. Changing either one breaks older
            // project streams.
            Save(pb, CoreData);
            Save(pb, ParameterData);
            OnSave(pb);
            Save(pb, FunctionData);
            // Runs after every record is written. It resets the data set state and raises the
            // parameter-changed event.
            BO.Kernel.Parameters.OnSave();
            return true;
        }

        // convenience to persist the core data..

        private string CoreData
        {
            get
            {
                StringBuilder b = new StringBuilder();
                b.Append(@"<?xml version=""1.0"" ?><DTMKit v=""1.0"">");
                // Pack returns null on failure. Null appends nothing, which leaves an empty
                // DevType element.
                string str = Serializer.Pack(BO.Kernel.DeviceType);
                b.Append("<DevType>");
                b.Append(str);
                b.Append("</DevType>");
                b.Append("</DTMKit>");
                return b.ToString();
            }
        }
        private string ParameterData
        {
            get
            {
                StringBuilder b = new StringBuilder();
                b.Append(@"<?xml version=""1.0"" ?><DTMKit v=""1.0"">");
                // The derived class returns its XML including its own root tag. The default empty
                // string gives an empty Params element.
                string str = BO.Kernel.Parameters.Serialize();
                b.Append("<Params>");
                b.Append(str);
                b.Append("</Params>");
                b.Append("</DTMKit>");
                return b.ToString();
            }
        }

        private string FunctionData
        {
            get
            {
                StringBuilder b = new StringBuilder();
                b.Append(@"<?xml version=""1.0"" ?><DTMKit v=""1.0"">");
                b.Append("<Functions>");
                // Only functions with XML data are written. Each fragment is expected to be a
                // Function element with an id attribute, which AssignFunctionData reads back.
                foreach (Function fun in BO.Kernel.Functions.List.Values)
                    if (fun.XMLData != string.Empty)
                        b.Append(fun.XMLData);

                b.Append("</Functions>");

                b.Append("</DTMKit>");
                return b.ToString();
            }
        }


         


        /// <summary>
        /// Returns true once a DevType node is found, even if UnPack yields null. Load then throws
        /// because the type is missing.
        /// </summary>
        private bool ExtractCoreData(string _xmldata, ref Ixmetia.DTMKit.FDT.DTMDeviceType _devtyp)
        {
            try
            {
                if (_xmldata != null && _xmldata.Length > 0)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(_xmldata);
                    XmlNode nd = doc.SelectSingleNode("/DTMKit/DevType");
                    if (nd != null)
                    {
                        object devtyp = Serializer.UnPack(nd.InnerXml, 
                            typeof(Ixmetia.DTMKit.FDT.DTMDeviceType));
                        _devtyp = devtyp as Ixmetia.DTMKit.FDT.DTMDeviceType;
                        return true;
                    }
                }
            }
            catch (Exception exc)
            {
                // Logs the whole record text and then rethrows, so malformed core data aborts
                // Load.
                ErrorHandling.Handler.Error(ErrorNumber.FDT_Persist, "Core Data:" + _xmldata, exc);
                throw;
            }
            return false;

        }

        /// <summary>
        /// On any parse failure the data is left unchanged and the error is swallowed.
        /// </summary>
        private bool ExtractParamData(ref string _parmdata)
        {
            try
            {
                if (_parmdata != null && _parmdata.Length > 0)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(_parmdata);
                    XmlNode nd = doc.SelectSingleNode("/DTMKit/Params");
                    if (nd != null)
                    {
                        _parmdata = nd.InnerXml;
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        private bool ExtractFunctionsData(ref string _funcdata)
        {
            try
            {
                if (_funcdata != null && _funcdata.Length > 0)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(_funcdata);
                    XmlNode nd = doc.SelectSingleNode("/DTMKit/Functions");
                    if (nd != null)
                    {
                        // Keeps the outer Functions element, because GetFunctionNodeList selects
                        // the Function children relative to it.
                        _funcdata = nd.OuterXml;
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;

        }

        private void AssignFunctionData(string funcdata)
        {
            if (funcdata != null && funcdata.Length > 0)
            {
                try
                {
                    XmlNodeList nc = GetFunctionNodeList(funcdata);
                    if (nc != null)
                    {
                        foreach (XmlNode nd in nc)
                        {
                            // A Function node without an id attribute, or with a non-numeric id,
                            // throws. The error is logged and rethrown.
                            int id = Convert.ToInt32(nd.Attributes["id"].Value);
                            foreach (Function fun in BO.Kernel.Functions.List.Values)
                            {
                                // Data for an id that matches no loaded function is dropped.
                                if (fun.FunctionId == id)
                                {
                                    fun.XMLData = nd.OuterXml;
                                }
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    ErrorHandling.Handler.Error(ErrorNumber.FDT_Persist, "Function Data:" + funcdata, exc);
                    throw;
                }
            }
        }

        private XmlNodeList GetFunctionNodeList(string xmldata)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmldata);

            // The relative path from the document node matches the Functions root element that
            // ExtractFunctionsData keeps.
            return doc.SelectNodes("Functions/Function");
        }



        #region Utilities
        /// <summary>
        /// Save the string to the stream
        /// </summary>
        /// <param name="pStm"></param>
        /// <param name="str"></param>
        /// <returns></returns>
        protected unsafe bool Save(UCOMIStream pStm, string str)
        {
            int nWritten = 0;
            int* pnWritten = &nWritten;
            byte[] size = new byte[4];

            // Encodes the string as a binary record. Save then writes the 4-byte length and those
            // bytes.
            byte[] bData = Codec.ObjectToByteArray(str);
            size[0] = (byte)(bData.Length & 0xFF);
            size[1] = (byte)((bData.Length >> 8) & 0xFF);
            size[2] = (byte)((bData.Length >> 16) & 0xFF);
            size[3] = (byte)((bData.Length >> 24) & 0xFF);

            // The write counts are not checked, so a short write goes undetected.
            pStm.Write(size, 4, new IntPtr(pnWritten));


            pStm.Write(bData, bData.Length, new IntPtr(pnWritten));

            return true;

        }

        /// <summary>
        /// Load the string from the stream
        /// </summary>
        /// <param name="pStm"></param>
        /// <param name="str"></param>
        /// <returns></returns>
        protected unsafe bool Load(UCOMIStream pStm, ref string str)
        {

            int dataSize = 0;
            byte[] size = new byte[4];
            int nRead = 0;
            int* pnRead = &nRead;

            pStm.Read(size, 4, new IntPtr(pnRead));

            // Rebuilds the little-endian length that Save wrote.
            dataSize = (size[3] << 24) + (size[2] << 16) +
                        (size[1] << 8) + (size[0]);

            byte[] bData = new byte[dataSize];
            pStm.Read(bData, dataSize, new IntPtr(pnRead));
            // A zero-length record leaves str at the caller's value.
            if (dataSize > 0)
                str = Codec.ByteArrayToObject(bData) as string;
            return true;

        }

        #endregion

        #region PlatformEvents
        /// <summary>
        /// Called by the framework when saving 
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        protected virtual bool OnSave(UCOMIStream pb) { return true; }
        /// <summary>
        /// Called by the framework when loading.
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        protected virtual bool OnLoad(UCOMIStream pb) { return true; }

        #endregion 
    }

    /// <summary>
    /// Converts strings to and from their persisted binary record form.
    /// </summary>
    internal class Codec
    {
        /// <summary>
        /// Record layout: a header byte, four 32-bit ints (16 bytes), a string-record byte, a
        /// 32-bit id, a length-prefixed UTF-8 string, and an end byte. ByteArrayToObject depends on
        /// this exact layout.
        /// </summary>
        private const byte HeaderRecord = 0x00;
        private const byte StringRecord = 0x06;
        private const byte MessageEndRecord = 0x0B;

        /// <summary>
        /// Serialize an object to a byte array and return the result.
        /// </summary>
        /// <param name="obj">The object to be serialized.</param>
        /// <returns>Returns the serialized bytes as an array of bytes.</returns>
        public static byte[] ObjectToByteArray(Object obj)
        {
            if (obj == null) return null;
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms, Encoding.UTF8);
            writer.Write(HeaderRecord);
            writer.Write(1);
            writer.Write(-1);
            writer.Write(1);
            writer.Write(0);
            writer.Write(StringRecord);
            writer.Write(1);
            // Non-strings are stored as their ToString text, so they come back as strings.
            writer.Write(obj as string ?? obj.ToString());
            writer.Write(MessageEndRecord);
            writer.Flush();
            return ms.ToArray();
        }

        /// <summary>
        /// Deserialize an object from a byte array and return the result.
        /// </summary>
        /// <param name="arrBytes">The bytes to be deserialized.</param>
        /// <returns>Returns the deserialized object.</returns>
        public static object ByteArrayToObject(byte[] arrBytes)
        {
            MemoryStream memStream = new MemoryStream();
            memStream.Write(arrBytes, 0, arrBytes.Length);
            memStream.Seek(0, SeekOrigin.Begin);
            BinaryReader reader = new BinaryReader(memStream, Encoding.UTF8);
            if (reader.ReadByte() != HeaderRecord)
                throw new SerializationException("Unexpected stream header.");
            // Skips the four ints written after the header without checking them.
            reader.ReadBytes(16);
            if (reader.ReadByte() != StringRecord)
                throw new SerializationException("Unexpected record type.");
            // Skips the record id.
            reader.ReadInt32();
            return reader.ReadString();
        }
    }
    /// <summary>
    /// Exception used for signaling load exceptions.
    /// </summary>
    public class PersistenceLoadException : Exception
    {
        public PersistenceLoadException(string message) : base(message) { }
    }
}
