/*
 * Equips the shared parameter set with a firmware zip manager built from the bo's settings:
 * firmware path, unpacked parameter-description directory and zip file prefix. The bo must be this
 * library's DTMBO, or the casts fail.
 */
using System.Windows.Forms;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using DRASATOR.DTMLib.Firmware;


namespace DRASATOR.LevelControlLib.Parameter
{
    public class ParametersNew : DRASATOR.DTMLib.ParametersNew
    {
        protected ParametersNew(Ixmetia.DTMKit.DTMBObase bo) : base(bo)
        {
            base.FirmwareZipfileManager = new FirmwareZipfileManager(
                ((DTMBO)bo).Settings.FirmwarePath.FullName,
                ((DTMBO)bo).Settings.DtmFileSettings.UnpackedParameterDescriptionDirectory.FullName,
                ((DTMBO)bo).Settings.FirmwareZipfilePrefix);
        }
    }
}
