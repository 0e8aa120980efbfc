/*
 * COM-visible service that opens a DTM window, chosen either by a UIType value or by a type
 * string, and returns a string from each call. UIType is exported to COM as well, under its own
 * fixed ID.
 */
using System.Runtime.InteropServices;

namespace DRASATOR.ExtensionPlugIn.ComInterfaces
{
    [ComVisible(true)]
    [Guid("96167772-9C89-4188-A10E-F01FDF9AD7FA")]
    public interface IShowDtmWindowService
    {
        string ShowWindow(UIType uiType);
        string ShowWindow(string typeInfo);
    }

    [ComVisible(true)]
    [Guid("B9FD88D1-FCDF-4E71-8D22-29DFB5684F12")]
    public enum UIType
    {
        /// <summary>
        /// The values are explicit and leave gaps (10, 18 and 19 are unused), and COM callers see
        /// exactly these numbers.
        /// </summary>
        Configuration = 1,
        Parameter = 2,
        Diagnosis = 3,
        Simulate = 4,
        Online = 5,
        Service = 6,
        Measurement = 7,
        Trend = 8,
        SetValue = 9,
        AssetManagement = 11,
        AuditTrail = 12,
        Management = 13,
        OfflineCompare = 14,
        OnlineCompare = 15,
        Properties = 16,
        Edit = 17,
        DeviceDefined = 20,
        About = 21,          //DTM "About"
        Options = 22,
        PwpoWindow = 23,
        AddinStandard = 24,
        Calibration = 25,
        Identify = 26,
        MainOperation = 27,
        NetworkManagement = 28,
        Print = 29
    }

}
