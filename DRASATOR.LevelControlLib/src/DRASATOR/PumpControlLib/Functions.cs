using DRASATOR.LevelControlLib;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.DTMLib;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.FDT;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.DTMLib.DeviceTypes;

namespace DRASATOR.PumpControlLib
{
}
