namespace DRASATOR.Cl80
{
    #region Resource Config Class
    /// <summary>
    /// Class to be used when the Language Files needs to be selected manually from the custom OCX.
    /// </summary>
    public class ResourceConfig
    {
    }
    #endregion
}
