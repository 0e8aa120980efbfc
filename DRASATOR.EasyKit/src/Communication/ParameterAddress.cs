namespace DRASATOR.EasyKit.Communication
{
    /// <summary>
    /// Address of the comm DTM's own parameters: device index 0 holds the service settings.
    /// </summary>
    public enum ParameterBUS
    {
        Service = 0
    }

    /// <summary>
    /// Internal ids of the comm DTM's service parameters; (0, 1) is the COM port.
    /// </summary>
    public enum ParameterID
    {
        Comport = 1
    }
}
