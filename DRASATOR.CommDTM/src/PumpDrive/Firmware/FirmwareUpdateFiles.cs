#region Imports

using System.IO;

#endregion

namespace DRASATOR.CommDTM.PumpDrive.Firmware
{
    /// <summary>
    /// Holds the files needed for loading the ddf data of a device: parameter (bin) file, help file and unit file.
    /// </summary>
    public class FirmwareUpdateFiles
    {
        #region Fields

        /// <summary>
        /// Any of these may be null; the help file is null whenever no help file is expected.
        /// </summary>
        private FileInfo mFilepathBin;
        private FileInfo mFilepathHelp;
        private FileInfo mFilepathUnit;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Constructs instance of FirmwareUpdateFiles.
        /// </summary>
        /// <param name="filepathBin">parameter (bin) file</param>
        /// <param name="filepathHelp">help file</param>
        /// <param name="filepathUnit">unit file</param>
        public FirmwareUpdateFiles(FileInfo filepathBin, FileInfo filepathHelp, FileInfo filepathUnit)
        {
            mFilepathBin = filepathBin;
            mFilepathHelp = filepathHelp;
            mFilepathUnit = filepathUnit;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the parameter (bin) file.
        /// </summary>
        public FileInfo FilepathBin
        {
            // The setters allow a selection to be changed after construction, but nothing in this
            // class checks that the files exist.
            get { return mFilepathBin; }
            set { mFilepathBin = value; }
        }

        /// <summary>
        /// Gets or sets the help file.
        /// </summary>
        public FileInfo FilepathHelp
        {
            get { return mFilepathHelp; }
            set { mFilepathHelp = value; }
        }

        /// <summary>
        /// Gets or sets the unit file.
        /// </summary>
        public FileInfo FilepathUnit
        {
            get { return mFilepathUnit; }
            set { mFilepathUnit = value; }
        }

        #endregion
    }
}
