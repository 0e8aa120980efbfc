// Stand-in for the toolkit's remote contract assembly (Ixmetia.IDTMKitRemote): the business-object
// interfaces a remote client (plug-in, web service, HMI) uses to reach a DTM's parameters,
// functions, sub devices and online manager. Members as the implementing classes write them.
using System;
using System.Collections;
using System.Collections.Generic;
using Ixmetia.IDTMKitRemote.Events;

namespace Ixmetia.IDTMKitRemote.Kernel
{
    public interface IBO
    {
        void SetUserLanguage(string language);
        int UserLanguage { get; }
        bool IsOnline();
        IParameters Parameters { get; }
        IOnlineManager OnlineManager { get; }
        string[] AvailableUserLanguages { get; }
        int[] EnabledDeviceIndexes { get; }
    }

    public interface IBO2 : IBO
    {
        string DtmVersion { get; }
        string GetInstallpath();
        bool IsDtmRemoteControlled { get; set; }
        event ProgressChangedEventHandler ProgressChanged;
        event ErrorOccurredEventHandler ErrorOccurred;
        event DeviceTransferStartedEventHandler DeviceTransferStarted;
        event DeviceTransferFinishedEventHandler DeviceTransferFinished;
        event ResetExecutedEventHandler ResetExecuted;
        event ResetFinishedEventHandler ResetFinished;
        event EventHandler AllGUIFunctionsClosed;
    }

    public interface IBO3 : IBO2
    {
        string SysTag { get; }
        string DeviceName { get; }
        string Address { get; }
        string DeviceIconFile { get; }
        string CompanyLogoFile { get; }
    }

    public interface IBO4 : IBO3
    {
        IDtmSubdevices DtmSubdevices { get; }
    }

    public interface IBO5 : IBO4
    {
        bool AreOfflineDependenciesEnabled { get; set; }
        bool AreOnlineDependenciesEnabled { get; set; }
    }

    public interface IDtmSubdevices
    {
        IDtmSubdevice[] DtmSubdevices { get; }
        int GetSubdeviceIndex(int busId);
        IDtmSubdevice GetSubdeviceInfoByDeviceIndex(int enabledDeviceIndex);
        IDtmSubdevice GetSubdeviceInfoByBusId(int busId);
    }

    public interface IDtmSubdevice
    {
        int BusId { get; }
        int DeviceIndex { get; }
        int DeviceType { get; }
        bool IsHmi { get; }
    }

    public interface IOnlineManager
    {
        /// <returns>Id of the transfer, empty when it could not be started.</returns>
        string Upload(int[] ids, bool waitUntilFinished);
        string Upload(int deviceIndex, int[] ids, bool waitUntilFinished);
        string Download(int[] ids, bool waitUntilFinished);
        string Download(int deviceIndex, int[] ids, bool waitUntilFinished);
        int[] CompareDeviceValuesToDefault(int defaultSetIndex);
        int[] CompareDeviceValuesToProject();
    }

    public interface IParameters
    {
        int[] CompareProjectValuesToDefault(int defaultSetIndex);
        IFunction GetFunction(int deviceIndex, int internalId);
        IFunction GetFunction(int internalId);
        IParameter GetParameter(string id);
        IParameter GetParameter(int deviceIndex, string id);
        IParameter GetParameter(int deviceIndex, int internalId);
        IParameter GetParameter(int internalId);
        IParameter[] GetParameters();
    }

    public interface IParameters2 : IParameters
    {
        string GetPrintHtml(string project, string pumpName, string customerName, string customerPhone, string languageKey, bool showMinMaxRangeOfParameter);
        string GetPrintHtml();
    }

    public interface IParameters3 : IParameters2
    {
        string GetPrintHtml(FactoryManager.ParameterAddressing[] parameterAddresses, string project, string pumpName, string customerName, string customerPhone, string languageKey, bool showMinMaxRangeOfParameter);
    }

    public interface IParameters4 : IParameters3
    {
        IFunction[] GetFunctions();
        IFunction[] GetFunctions(int deviceIndex);
    }

    public interface IParameters5 : IParameters4
    {
        string GetFailureText(int failureId);
        string GetFailureText(int failureId, int busId);
    }

    public interface IParameters6 : IParameters5
    {
        List<IParameterMenu> GetRootMenus(int deviceIndex);
    }

    public interface IParameters7 : IParameters6
    {
        IFunction[] GetFunctionsByInternalDataObjectId(int deviceIndex, int internalDataObjectId);
        IParameter[] GetParametersByInternalDataObjectId(int deviceIndex, int internalDataObjectId);
    }

    public interface IParameters8 : IParameters7
    {
        /// <returns>A placeholder parameter, or null when the data object already has one.</returns>
        IParameter CreateParameter(int deviceIndex, int internalDataObjectId);
        IParameter[] GetParameters(int deviceIndex);
    }

    /// <summary>Kind of value a parameter holds (STRING, ENUM are the older names).</summary>
    [Serializable]
    public enum ParameterType
    {
        None,
        String,
        Enum,
        Int,
        Float,
        FixedArray64,
        DynamicArray,
        NUMBER,
        STRING = String,
        ENUM = Enum
    }

    public interface IParameter
    {
        string Id { get; }
        int InternalId { get; }
        string Name { get; }
        string ProjectValue { get; set; }
        string DeviceValue { get; set; }
        string GetDefaultValue(int defaultSetIndex);
        bool SetDefaultValue(int defaultSetIndex, string value);
        int NumberOfDefaultValues { get; }
        IEnumeration Enum { get; }
        Domain Domain { get; }
        AccessRights ReadRights { get; }
        AccessRights WriteRights { get; }
        bool HasHighLimit { get; }
        bool HasLowLimit { get; }
        double HighLimit { get; }
        double LowLimit { get; }
        object RawValue { get; }
        string ActiveUnitId { get; }
        string[] UnitIds { get; }
        ParameterType ParameterType { get; }
        bool CheckValidity(string displayValue, out string invalidMessage);
    }

    public interface IParameter5 : IParameter
    {
        bool UploadDataAfterDownload { get; set; }
        bool ResetAfterChange { get; set; }
        bool CheckValidity(string displayValue, string unitId, out string invalidMessage);
        double GetDisplayValueByUnit(string unitId);
        double GetHighLimitByUnit(string unitId);
        double GetLowLimitByUnit(string unitId);
        void SetDisplayValueByUnit(string unitId, string displayValue);
        int DeviceIndex { get; }
        string RegularExpression { get; }
        void SetSelectionValueByIndex(int ordinal);
        bool IsFunctionParameter { get; }
        bool IsFunction { get; }
        ILabel Label { get; }
    }

    public interface IParameter8 : IParameter5
    {
        string GetDefaultDisplayValue(int index);
        int InternalMenuId { get; }
        string MenuNumber { get; }
        uint? MaximumCollectionSize { get; }
    }

    public interface IParameterMenu
    {
        ILabel Label { get; }
        AccessRights ReadRights { get; }
        AccessRights WriteRights { get; }
        string Id { get; }
        List<IParameter5> Parameters { get; }
        List<IParameterMenu> SubMenus { get; }
    }

    public interface IFunction
    {
        bool ExecuteFunction();
        bool ExecuteFunctionStage(int stageNumber);
        int[] GetVisibleInParameters(int stageNumber);
        int[] GetVisibleOutParameters(int stageNumber);
        int NumberOfStages { get; }
    }

    public interface IFunction2 : IFunction
    {
        bool ResetAfterChange { get; set; }
        bool UploadDataAfterDownload { get; set; }
    }

    public interface IFunction3 : IFunction2
    {
        IFunctionStage[] FunctionStages { get; }
        string Id { get; }
        int InternalId { get; }
        string Name { get; }
    }

    public interface IFunctionStage
    {
        int[] InParameters();
        int[] OutParameters();
    }

    /// <summary>The items of a selection parameter: ordinal to label.</summary>
    public interface IEnumeration
    {
        ICollection Ordinals { get; }
        ILabel this[long ordinal] { get; }
    }

    public interface ILabel
    {
        ILocalisationString Text { get; }
        ILocalisationString Help { get; }
    }

    public interface ILocalisationString
    {
        /// <summary>Text in the current language.</summary>
        string Value { get; }
        string[] Languages { get; }
        string GetValue(string languageCode);
    }
}
