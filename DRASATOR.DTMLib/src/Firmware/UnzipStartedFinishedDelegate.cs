namespace DRASATOR.DTMLib.Firmware
{
    /// <summary>
    /// Callback for unzipping started or finished process notification.
    /// </summary>
    /// <param name="zipfile">Beginning or finished with unzipping zipfile.</param>
    /// <param name="unzippingFiles">Containing files</param>
    public delegate void UnzipStartedFinishedDelegate(FirmwareZipfile zipfile, System.IO.FileInfo[] unzippingFiles);
}
