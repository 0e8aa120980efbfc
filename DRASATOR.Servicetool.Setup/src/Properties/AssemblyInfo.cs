using DRASATOR.Servicetool.Setup;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

// Names the class the Burn engine's managed host creates (see BootstrapperCore.config).
[assembly: BootstrapperApplication(typeof(ServicetoolBootstrapperApplication))]
