namespace DRASATOR.DTMLib.Remoting
{
    /// <summary>
    /// Direction of a transfer the remote online manager starts.
    /// </summary>
    internal enum UpDownloadDirection
    {
        Upload,
        Download
    }
}
