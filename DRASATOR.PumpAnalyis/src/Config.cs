/*
 * Builds the default resource string by appending a fixed pipe-separated suffix to the executing
 * assembly's file path.
 */
using System.Reflection;

namespace DRASATOR.PumpAnalyis
{
    public class Config
    {
        public static string DefaultResource
        {
            get { return Assembly.GetExecutingAssembly().Location + "|DRASATOR.PumpAnalyis|Resource|"; }
        }
    }
}
