namespace DRASATOR.ExtensionPlugIn.AutomaticScan
{
    //NOTE Define a connection containing a port and a family
    public struct DeviceConnection
    {
        public string comport;
        public DeviceFamily family;

        /// <summary>
        /// A struct, so each copy carries its own port and family; changing a copy leaves the
        /// original unchanged.
        /// </summary>
        public DeviceConnection(string port, DeviceFamily fam)
        {
            comport = port;
            family = fam;
        }
    }
}
