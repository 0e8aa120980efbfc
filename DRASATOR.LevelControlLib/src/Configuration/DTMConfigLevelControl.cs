using DRASATOR.DTMLib;
using Ixmetia.DTMKit.FDT;

namespace DRASATOR.LevelControlLib.Configuration
{
    /// <summary>
    /// The DTM configuration contains installation depending paths and files.
    /// </summary>
    public class DTMConfigLevelControl : DTMConfig
    {
        #region Ctor
        /// <summary>
        /// The assembly file name is passed through here, unlike DTMConfigCommDTM, which passes
        /// string.Empty.
        /// </summary>
        public DTMConfigLevelControl(string name,
                                      string id,
                                      DeviceTypesId devTypeId,
                                      string deviceTypeDescription,
                                      string path,
                                      DRASATOR.DTMLib.DeviceTypes.DRASATORDevice dev,
                                      DTMInformation dtmInfo,
                                      string binFileName,
                                      string firmwareFileName,
                                      string xmlDeviceDesc,
                                      string functionsfileName,
                                      string assemblyFileName)
            : base(name, id, devTypeId, deviceTypeDescription, path, dev, dtmInfo, binFileName, firmwareFileName, xmlDeviceDesc, functionsfileName, assemblyFileName)
        {
        }
        #endregion

        #region Properties for support of Level10-Motherboard on older IO-Boards
        /// <summary>
        /// Kein zweites IO-Board mehr bei der Level10-Motherboard vorhanden, daher auch keine Unterscheidung mehr notwendig.
        /// </summary>
        public string FirmwareFileHMIShortName        
        {
            get
            {
                // "LevelHMI" has exactly 8 characters before the extension, within the 8-character
                // limit mentioned below. The name is fixed and ignores the constructor's file
                // names.
                return "LevelHMI.mhx";

            }
        }
        /// <summary>
        /// Kein zweites IO-Board mehr bei der Level10-Motherboard vorhanden, daher auch keine Unterscheidung mehr notwendig.
        /// </summary>
        public string FirmwareFileHMI
        {
            get
            {
                // Lives in the same unpacked firmware folder as BinFile and FirmwareFile, so the
                // HMI files must be unpacked there too.
                return System.IO.Path.Combine(UnpackedFirmwareDirectory, FirmwareFileHMIShortName);
            }
        }
        /// <summary>
        /// Kein zweites IO-Board mehr bei der Level10-Motherboard vorhanden, daher auch keine Unterscheidung mehr notwendig.
        /// </summary>
        public string BinFileHMIShortName
        {
            get
            {
                return "LevelHMI.bin";

            }
        }
        /// <summary>
        /// Kein zweites IO-Board mehr bei der Level10-Motherboard vorhanden, daher auch keine Unterscheidung mehr notwendig.
        /// </summary>
        public string BinFileHMI
        {
            get
            {
                return System.IO.Path.Combine(UnpackedFirmwareDirectory, BinFileHMIShortName);
            }
        }

        /// <summary>
        /// Old device didn't worked with default.bin because first version of Level10-Motherboards could program only limited
        /// file name of 8 character length. A later version of hmisimu fixed this.
        /// </summary>
        public string BinFileShortNameAlias
        {
            get
            {
                // "LevelIO" has 7 characters, which fits the 8-character limit, whereas "default"
                // in default.bin also fits but was not accepted by the old boards.
                return "LevelIO.bin";

            }
        }
        /// <summary>
        /// Old device didn't worked with default.bin because first version of Level10-Motherboards could program only limited
        /// file name of 8 character length. A later version of hmisimu fixed this.
        /// </summary>
        public string BinFileAlias
        {
            get
            {
                // The alias sits next to BinFile in the same unpacked folder, so both names can be
                // offered for the same firmware.
                return System.IO.Path.Combine(UnpackedFirmwareDirectory, BinFileShortNameAlias);
            }
        }
        /// <summary>
        /// Old device didn't worked with default.bin because first version of Level10-Motherboards could program only limited
        /// file name of 8 character length. A later version of hmisimu fixed this.
        /// </summary>
        public string FirmwareFileShortNameAlias
        {
            get
            {
                return "LevelIO.mhx";

            }
        }
        /// <summary>
        /// Old device didn't worked with default.bin because first version of Level10-Motherboards could program only limited
        /// file name of 8 character length. A later version of hmisimu fixed this.
        /// </summary>
        public string FirmwareFileAlias
        {
            get
            {
                return System.IO.Path.Combine(UnpackedFirmwareDirectory, FirmwareFileShortNameAlias);
            }
        }
        /// <summary>
        /// Old device didn't worked with default.xml because first version of Xtool could only use limited file name lehgth. A later version of Xtool fixed this.
        /// </summary>
        public string XMLDeviceDescriptionFileShortNameAlias
        {
            // Lower case, unlike the LevelIO firmware aliases. The name is fixed and ignores the
            // constructor's xmlDeviceDesc.
            get { return "levelio.xml"; }
        }
        /// <summary>
        /// Old device didn't worked with default.xml because first version of Xtool could only use limited file name lehgth. A later version of Xtool fixed this.
        /// </summary>
        public string XMLDeviceDescriptionFileAlias
        {
            get
            {
                // This is resolved under the ParameterDescription branch, not under the firmware
                // folder.
                return System.IO.Path.Combine(this.UnpackedParameterDescriptionDirectory, XMLDeviceDescriptionFileShortNameAlias);
            }
        }

        #endregion
    }
}
