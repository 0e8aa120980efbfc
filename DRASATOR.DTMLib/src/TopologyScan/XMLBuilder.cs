/*
 * Builds FDT identification documents as single-line XML strings, appending each element with no
 * whitespace between elements. The scan form always writes the root and a final-state
 * ScanIdentifications element, and adds one identification with fixed protocol, address, revision,
 * tag and serial values only for a positive device id. The device form writes one specific-support
 * identification whose type id comes from the caller, with serial number and firmware version
 * optional. Caller values are inserted verbatim without escaping, so they must already be valid
 * attribute text with no quotes, '<' or '&'.
 */
using System.Text;

namespace DRASATOR.DTMLib.TopologyScan
{
    public class XMLBuilder
    {
        /// <summary>
        /// For deviceId 0 or below, the result is the root plus an empty ScanIdentifications
        /// element still marked final. For deviceId 42, it holds one ScanIdentification with typeID
        /// "42" and address "0".
        /// </summary>
        public static string BuildScanIdentificationInstance(int deviceId, string busCategory)
        {
            StringBuilder xmlString = new StringBuilder();

            xmlString.Append( @"<?xml version=""1.0"" encoding=""UTF-8""?>");
            xmlString.Append(@"<DRASATORScanIdent:FDT xmlns:DRASATORScanIdent=""x-schema:FDTKSBScanIdentSchema.xml"" xmlns:DRASATORIdent=""x-schema:FDTKSBIdentSchema.xml"" xmlns:fdt=""x-schema:FDTDataTypesSchema.xml"">");
            // String concatenation turns a null busCategory into an empty attribute value.
            xmlString.Append(@"<DRASATORScanIdent:ScanIdentifications fdt:busCategory=""" + busCategory + @""" resultState=""final"">");

            // Only a positive id produces an identification entry.
            if (deviceId > 0)
            {
                xmlString.Append(@"<DRASATORScanIdent:ScanIdentification>");
                xmlString.Append(@"<DRASATORScanIdent:IdBusProtocol DRASATORIdent:busProtocol=""DRASATOR""/>");
                xmlString.Append(@"<DRASATORScanIdent:IdBusProtocolVersion DRASATORIdent:busProtocolVersion=""1""/>");
                xmlString.Append(@"<DRASATORScanIdent:IdAddress DRASATORIdent:address=""0""/>");
                xmlString.Append(@"<DRASATORScanIdent:IdManufacturer DRASATORIdent:manufacturer=""DRASATOR""/>");
                xmlString.Append($@"<DRASATORScanIdent:IdTypeID DRASATORIdent:typeID=""{deviceId}""/>");
                xmlString.Append(@"<DRASATORScanIdent:IdSoftwareRevision DRASATORIdent:softwareRevision=""1.0""/>");
                xmlString.Append(@"<DRASATORScanIdent:IdHardwareRevision DRASATORIdent:hardwareRevision=""1.0""/>");
                xmlString.Append(@"<DRASATORScanIdent:IdDeviceTag DRASATORIdent:deviceTag=""DRASATORTag""/>");
                xmlString.Append(@"<DRASATORScanIdent:IdSerialNumber DRASATORIdent:serialNumber=""0""/>");
                xmlString.Append(@"</DRASATORScanIdent:ScanIdentification>");
            }

            xmlString.Append(@"</DRASATORScanIdent:ScanIdentifications>");
            xmlString.Append(@"</DRASATORScanIdent:FDT>");
            return xmlString.ToString();
        }

        /// <summary>
        /// Each call builds exactly one DeviceIdentification. A null deviceId gives an empty typeID
        /// attribute.
        /// </summary>
        public static string BuildDeviceIdentificationInstance(string deviceId, string protocolID, string serialNumber, string firmwareVersion)
        {
            StringBuilder xmlString = new StringBuilder();

            xmlString.Append(@"<?xml version=""1.0"" encoding=""UTF-8""?>");
            xmlString.Append(@"<DRASATORDevIdent:FDT xmlns:DRASATORDevIdent=""x-schema:FDTKSBDeviceTypeIdentSchema.xml"" xmlns:DRASATORIdent=""x-schema:FDTKSBIdentSchema.xml"">");
            xmlString.Append(@"<DRASATORDevIdent:DeviceIdentifications>");
            xmlString.Append(@"<DRASATORDevIdent:DeviceIdentification DRASATORIdent:idDTMSupportLevel=""specificSupport"">");            
            xmlString.Append(@"<DRASATORDevIdent:IdBusProtocol DRASATORIdent:busProtocol=""DRASATOR""/>");
            xmlString.Append(@"<DRASATORDevIdent:IdBusProtocolVersion DRASATORIdent:busProtocolVersion=""1""/>");
            xmlString.Append(@"<DRASATORDevIdent:IdManufacturer DRASATORIdent:manufacturer=""DRASATOR""/>");
            xmlString.Append(@"<DRASATORDevIdent:IdTypeID DRASATORIdent:typeID=""" + deviceId + @"""/>");
            xmlString.Append(@"<DRASATORDevIdent:IdSoftwareRevision DRASATORIdent:softwareRevision=""1.0""/>");
            xmlString.Append(@"<DRASATORDevIdent:IdHardwareRevision DRASATORIdent:hardwareRevision=""1.0""/>");

            // Null omits the element entirely, while an empty string still writes it with an empty
            // value. The same holds for firmwareVersion below.
            if (serialNumber != null)
            {
                xmlString.Append(@"<DRASATORDevIdent:IdSerialNumber DRASATORIdent:serialNumber=""" + serialNumber + @"""/>");
            }

            if (firmwareVersion != null)
            {
                xmlString.Append(@"<DRASATORDevIdent:IdFirmwareVersion DRASATORIdent:firmwareVersion=""" + firmwareVersion + @"""/>");
            }

            xmlString.Append(@"</DRASATORDevIdent:DeviceIdentification>");
            xmlString.Append(@"</DRASATORDevIdent:DeviceIdentifications>");
            xmlString.Append(@"</DRASATORDevIdent:FDT>");

            return xmlString.ToString();
        }
    }
}
