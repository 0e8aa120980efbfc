/*
 * Builds a base resource locator from the executing assembly's file location.
 */
using System.Reflection;

namespace DRASATOR.PowerPolygon {
    /// <summary>
    /// Aufruf: String databasePath = PowerPolygon.Config.DefaultResource + Resources.PowerPolygon.PathNames.Devices;
    /// </summary>
    public class Config {
        public static string DefaultResource {
            get {
                // Pipe-separated segments follow the assembly path; callers append a resource path
                // name.
                return Assembly.GetExecutingAssembly().Location + "|DRASATOR.PowerPolygon|Resource|";
            }
        }
    }
}
