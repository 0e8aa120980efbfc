namespace DRASATOR.CommDTM.OCX.FirmwareControls
{
    /// <summary>
    /// Define the signature for the delegated "notification" function as it appears first in an instance of the FirmwareOptions class
    /// </summary>
    /// <param name="msg">information to announce.</param>
    public delegate void InformationDelegate(string msg);
}
