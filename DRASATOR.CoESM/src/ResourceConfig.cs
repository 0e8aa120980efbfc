namespace DRASATOR.CoESM
{
    /// <summary>
    /// Configuration class for ressources, need to be customized
    /// </summary>
    public class ResourceConfig
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public ResourceConfig()
        {

        }
    }
}
