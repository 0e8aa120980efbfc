using DRASATOR.LevelControlLib;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.DTMLib;
using Ixmetia.DTMKit;
using DRASATOR.DTMLib.Topology;
using Ixmetia.DTMKit.FDT;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.BusinessModel.DeviceInformation;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.DTMLib.LogBook;
using DRASATOR.DTMLib.DeviceTypes;

namespace DRASATOR.PumpControlLib
{
}
