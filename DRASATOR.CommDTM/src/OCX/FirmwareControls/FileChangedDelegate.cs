namespace DRASATOR.CommDTM.OCX.FirmwareControls
{
    /// <summary>
    /// define the signature for the delegated "validate file" function as it appears first in an instance of the FirmwareOptions class
    /// a version higher file is a file with a higher version
    /// </summary>
    /// <param name="newFile">the new file to update</param>
    /// <param name="oldFile">the file which the device has in its memory</param>
    /// <param name="versionNewFile">the firmware version of the file which should be installed</param>
    public delegate void FileChangedDelegate(string newFile, string oldFile, string versionNewFile);
}
