/*
 * Holds a firmware file's version and revision numbers, module name, description and validity
 * flag, with VersionInfo combining the two numbers.
 */
using System;

namespace DRASATOR.CommDTM.PumpControl.Firmware
{
    public class FWFileInfo
    {
        public int VersionNumber;

        public int RevisionNumber;

        /// <summary>
        /// A new Version object is built on every read, from VersionNumber as major and
        /// RevisionNumber as minor.
        /// </summary>
        public Version VersionInfo { get { return new Version(VersionNumber, RevisionNumber); } }

        public string ModuleName = "";

        public string Description = "";

        public bool Valid;
    }
}
