namespace DRASATOR.CommDTM.OCX.FirmwareControls
{
    using System.IO;

    /// <summary>
    /// Define the signature for the delegated "Selected file changed" function as it appears first in an instance of the FirmwareOptions class
    /// the selcected file is the firmwarefile which will be used to start a firmware Update.
    /// </summary>
    /// <param name="selectedFile">A FileInfo-instance which encapsulates the selected file.</param>
    public delegate void FileSelectedDelegate(FileInfo selectedFile);
}
