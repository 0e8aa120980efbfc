/*
 * Creates the HART kernel on top of the level-control kernel, giving it a localization manager
 * built from the DTM's assembly folder and settings, and keeps the given user rights.
 */
using System.IO;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Login;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;

namespace DRASATOR.HartLib.Engine
{
    /// <summary>
    /// Kernel of the HART DTMs: the level-control kernel with user rights given by the DTM.
    /// </summary>
    public class Kernel : DRASATOR.LevelControlLib.Engine.Kernel
    {
        /// <summary>
        /// bo must be a level-control DTMBO, otherwise the cast throws while the base constructor's
        /// arguments are built.
        /// </summary>
        public Kernel(DTMBObase bo, KernelConfiguration configuration, DTMInformation information, DRASATORDevice ksbtype,
                      bool isBetaVersion, UserRights userRights)
            : base(bo, configuration, information, ksbtype, isBetaVersion,
                   new LocalizationManager(Path.GetDirectoryName(bo.GetType().Assembly.Location),
                                           ((DRASATOR.LevelControlLib.DTMBO)bo).Settings.LocalizationFilesPath.FullName))
        {
            mDongleUserRights = userRights;
        }
    }
}
