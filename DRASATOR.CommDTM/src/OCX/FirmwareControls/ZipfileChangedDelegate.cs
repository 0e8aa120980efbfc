namespace DRASATOR.CommDTM.OCX.FirmwareControls
{
    using DRASATOR.DTMLib.Firmware;

    /// <summary>
    /// Define the signature for the delegated function that is called when the selected firmware zipfile changed.
    /// </summary>
    /// <param name="selectedZipfile">the selected firmware zipfile</param>
    public delegate void ZipfileChangedDelegate(FirmwareZipfile selectedZipfile);
}
