using System;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views
{
    /// <summary>
    /// Marks a view class with the DTM function it belongs to. Allowed on classes only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DtmFunctionIdentificationAttribute : Attribute
    {
        public DtmFunctionIdentificationAttribute()
        {
        }

        /// <summary>
        /// Name of the Dtm function like 'Parameter', 'Diagnose' or 'Upgrade'
        /// </summary>
        public string DtmFunctionName { get; set; }
    }
}
