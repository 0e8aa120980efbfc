using System;
using Ixmetia.DTMKit.DeviceDescription;
using System.Xml.Serialization;
using DRASATOR.BusinessModel.Parameter;

namespace DRASATOR.DTMLib.Parameter
{
    /// <summary>
    /// Describes the type of parameters that are used in the device.
    /// </summary>
    public enum DeviceTableParameterType
    {
        /// <summary>
        /// In device table this parameter represents the list of found devices.
        /// </summary>
        FoundDevices = 1,

        /// <summary>
        /// In device table this parameter represents the type code of found device.
        /// </summary>
        DeviceTypeCode = 2,

        /// <summary>
        /// In device table this parameter represents the parameter set which is used.
        /// </summary>
        ParameterSet = 3,

        /// <summary>
        /// In device table this parameter represents the bin file version of found device after the scan.
        /// </summary>
        BinfileVersion = 4,

        /// <summary>
        /// In device table this parameter represents the software version of found device after the scan.
        /// </summary>
        SoftwareVersion = 5,

        /// <summary>
        /// In device table this parameter represents the serial number of found device after the scan.
        /// </summary>
        SerialNumber = 6,

        /// <summary>
        /// In device table this parameter represents the module address of the (active) device after scan.
        /// </summary>
        ActiveDevice = 7,

        /// <summary>
        /// Value 8. Numbers are explicit, so stored values stay stable if members are reordered.
        /// </summary>
        FirmwareVersion = 8,

        /// <summary>
        /// In internal data table this parameter represents the list of found modules.
        /// </summary>
        FoundModules = 9,

        /// <summary>
        /// In device table this parameter represents compatibility version of device.
        /// </summary>
        CompatibleVersion = 10,

        /// <summary>
        /// Stores current file versions.
        /// </summary>
        DeviceFileVersion = 11,

        /// <summary>
        /// Stores assigned module numbers to dev-file indexes.
        /// </summary>
        DeviceFileMapping = 12,

        /// <summary>
        /// A flag indicating that this module is the main control.
        /// </summary>
        IsMainControl = 13,

        /// <summary>
        /// 14 and 15 continue the explicit numbering, so a new type takes 16.
        /// </summary>
        DeviceDetection = 14,

        RootMenuSettings = 15
    }

    /// <summary>
    /// Supplies parameter documentation as HTML. The overloads go from no arguments to an explicit
    /// address list.
    /// </summary>
    public interface IDocumentation
    {
        /// <summary>
        /// Overload without header data or language. The others add these, and the last limits
        /// output to the given addresses.
        /// </summary>
        string GetPrintHtml();
        /// <summary>
        /// Returns the whole documentation of all parameters which can be seen as a HEFA-Document, only using Html.
        /// E.g. to be used for MOP.
        /// </summary>
        /// <param name="project">Whole project, which will be added to the document.</param>
        /// <param name="pumpName">Name of the pump, which will be added to the document.</param>
        /// <param name="customerName">Name of the customer, which will be added to the document.</param>
        /// <param name="customerPhone">Phone Number of the customer, which will be added to the document</param>
        /// <param name="languageKey">language key for text translations, if empty default languagekey will be taken.<see cref="Language.Keys"/></param>
        /// <param name="showMinMaxRangeOfParameter">Shows the min max range for Writeables under value </param>
        /// <returns>Html-String of all parameters.</returns>
        string GetPrintHtml(string project, string pumpName, string customerName, string customerPhone, string languageKey, bool showMinMaxRangeOfParameter);

        /// <summary>
        /// Returns the documentation of the given parameter addressings which can be seen as a HEFA-Document, only using Html.
        /// E.g. to be used for MOP.
        /// </summary>
        /// <param name="parameterAddresses">ParameterAddressings to be documented.</param>
        /// <param name="project">Whole project, which will be added to the document.</param>
        /// <param name="pumpName">Name of the pump, which will be added to the document.</param>
        /// <param name="customerName">Name of the customer, which will be added to the document.</param>
        /// <param name="customerPhone">Phone Number of the customer, which will be added to the document</param>
        /// <param name="languageKey">language key for text translations, if empty default languagekey will be taken. <see cref="Language.Keys"/></param>
        /// <param name="showMinMaxRangeOfParameter">Shows the min max range for Writeables under value </param>
        /// <returns>Html-String of given parameter addressings.</returns>
        string GetPrintHtml(Ixmetia.IDTMKitRemote.FactoryManager.ParameterAddressing[] parameterAddresses, string project, string pumpName, string customerName, string customerPhone, string languageKey, bool showMinMaxRangeOfParameter);
    }
    /// <summary>
    /// Only None = 0 is defined, which is also the value of an uninitialised field.
    /// </summary>
    public enum FailureFunctionEnum
    {
        None = 0
    }
        /// <summary>
        /// XML = 0 is the default loader type.
        /// </summary>
        public enum ParameterLoaderType
        {
            XML,
            Binary
        }
    //Fehlermeldungen 5-stufigen Schlüsselschalter
    /// <summary>
    /// Represents 5-step-rotaty switch.
    /// </summary>
    public enum TrafficLightSettingsEnum
    {
        /// <summary>
        /// Values start at 1, so a zeroed field holds no member.
        /// </summary>
        TLE_GREEN = 0x01,
        TLE_ORANGE = 0x02,
        TLE_RED = 0x03,
    }
}
