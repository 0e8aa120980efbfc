/*
 * Builds a bus category from the library's bus protocol GUID and service protocol name, with the
 * caller deciding whether that protocol is required.
 */
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.XML;
using System.Xml.Serialization;
using System.Windows.Forms;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.BusinessModel.Fdt.XML.LevelControlLib;

namespace DRASATOR.LevelControlLib
{
    public class FDT
    {
        public static BusCategory BusCategory(bool required)
        {
            return new BusCategory(DRASATOR.IDTMLib.Protocols.ProtocolGuids.BusGUID, required, DRASATOR.DTMLib.FDT.DrasatorServiceProtocolName);
        }
    }
}
