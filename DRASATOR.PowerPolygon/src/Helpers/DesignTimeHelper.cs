/*
 * Tells whether code runs under a designer, judged by license mode, debugger or process name.
 */
namespace DRASATOR.PowerPolygon.Helpers
{
   using System.ComponentModel;
   using System.Diagnostics;
   using System.Linq;

   public static class DesignTimeHelper
   {
      /// <summary>
      /// Kompatibel mit VS2008er Designer
      /// </summary>
      public static bool IsInDesignMode
      {
         get
         {
            // An attached debugger also counts as design mode.
            bool inDesignMode = (LicenseManager.UsageMode == LicenseUsageMode.Designtime || Debugger.IsAttached);

            if (!inDesignMode)
            {
               // Otherwise the result is true only if the process name contains devenv in any
               // letter case; the using block releases the Process object.
               using (Process process = Process.GetCurrentProcess())
               {
                  return process.ProcessName.ToLowerInvariant().Contains("devenv");
               }
            }
            return inDesignMode;
         }
      }
   }
}
