// Stand-in for the FDT 1.2 interfaces of the FDT interop assembly (Jigfdt.Fdt100): plain .NET
// interfaces (no COM import) with the members the DTMs implement and call, so that a managed
// frame can drive a DTM directly. All documents are FDT XML strings.
using System.Collections;

namespace Jigfdt.Fdt100
{
    // ---- Implemented by a DTM, called by the frame ----

    public interface IDtm
    {
        bool Config(string user);
        bool Environment(string systemTag, IFdtContainer container);
        bool InitNew(string deviceType);
        bool PrepareToDelete();
        bool PrepareToRelease();
        bool SetCommunication(IFdtCommunication communication);
        bool PrepareToReleaseCommunication();
        bool ReleaseCommunication();
        bool PrivateDialogEnabled(bool value);
        bool SetLanguage(int languageId);
        bool InvokeFunctionRequest(string invokeId, string functionCall);
        string GetFunctions(string operationState);
    }

    public interface IDtmInformation
    {
        string GetInformation();
    }

    public interface IDtmInformation2
    {
        string GetDeviceIdentificationInformation(string request, string protocolId);
    }

    public interface IDtmParameter
    {
        string GetParameters(string path);
        bool SetParameters(string path, string document);
    }

    public interface IDtmActiveXInformation
    {
        string GetActiveXGuid(string functionCall);
        string GetActiveXProgId(string functionCall);
    }

    /// <summary>The user control a DTM names for a function (GetActiveXProgId).</summary>
    public interface IDtmActiveXControl
    {
        bool Init(string invokeId, string functionCall, IDtm dtm);
        bool PrepareToRelease();
    }

    public interface IDtmChannel
    {
        IFdtChannelCollection GetChannels();
    }

    public interface IDtmOnlineParameter
    {
        bool CancelAction(string invokeId);
        bool DownloadRequest(string invokeId, string parameterPath);
        bool UploadRequest(string invokeId, string parameterPath);
    }

    public interface IDtmDocumentation
    {
        string GetDocumentation(string functionCall);
    }

    /// <summary>Answers come through IDtmSingleDeviceDataAccessEvents of the container.</summary>
    public interface IDtmSingleDeviceDataAccess
    {
        bool CancelRequest(string invokeId);
        void ItemListRequest(string invokeId);
        void ReadRequest(string invokeId, string itemSelectionList);
        void WriteRequest(string invokeId, string itemList);
    }

    /// <summary>Notifications of the frame to a DTM.</summary>
    public interface IFdtEvents
    {
        void OnLockDataSet(string systemTag, string userName);
        bool OnUnlockDataSet(string systemTag, string userName);
        void OnParameterChanged(string systemTag, string parameterDocument);
        void OnChildParameterChanged(string systemTag);
    }

    // ---- Channels of a communication DTM ----

    public interface IFdtChannel
    {
        string GetChannelParameters(string path, string protocolId);
        bool SetChannelParameters(string path, string document, string protocolId);
        string GetChannelPath();
    }

    /// <summary>Channels of a DTM; get_Item takes a one-based index or a channel reference.</summary>
    public interface IFdtChannelCollection
    {
        IFdtChannel get_Item(ref object item);
        int Count { get; }
        IEnumerator GetEnumerator();
    }

    public interface IFdtChannelSubTopology
    {
        void OnAddChild(string childTag);
        void OnRemoveChild(string childTag);
        bool ValidateAddChild(string childTag);
        bool ValidateRemoveChild(string childTag);
        bool ScanRequest(string invokeId);
    }

    /// <summary>Answers come through IDtmScanEvents of the container.</summary>
    public interface IFdtChannelScan
    {
        bool ScanRequest(string invokeId, string request);
        bool CancelAction(string invokeId);
    }

    /// <summary>Communication of a channel, given to a child DTM by SetCommunication.</summary>
    public interface IFdtCommunication
    {
        void Abort(string communicationReference);
        bool ConnectRequest(IFdtCommunicationEvents callback, string invokeId, string protocolId, string document);
        bool DisconnectRequest(string invokeId, string document);
        bool TransactionRequest(string invokeId, string document);
        bool SequenceBegin(string document);
        bool SequenceStart(string document);
        bool SequenceEnd(string document);
        string GetSupportedProtocols();
    }

    public interface IFdtCommunicationEvents
    {
        void OnAbort(string communicationReference);
        void OnConnectResponse(string invokeId, string response);
        void OnDisconnectResponse(string invokeId, string response);
        void OnTransactionResponse(string invokeId, string response);
    }

    // ---- Implemented by the frame, called by a DTM ----

    /// <summary>The frame as a DTM sees it (IDtm.Environment).</summary>
    public interface IFdtContainer
    {
        bool SaveRequest(string systemTag);
        bool LockDataSet(string systemTag);
        bool UnlockDataSet(string systemTag);
        string GetXmlSchemaPath();
    }

    public interface IDtmEvents
    {
        void OnApplicationClosed(string invokeId);
        void OnErrorMessage(string systemTag, string message);
        void OnFunctionChanged(string systemTag);
        void OnInvokedFunctionFinished(string invokeId, bool success);
        void OnOnlineStateChanged(string systemTag, bool online);
        void OnParameterChanged(string systemTag, string parameter);
        void OnPreparedToRelease(string systemTag);
        void OnPreparedToReleaseCommunication(string systemTag);
        void OnProgress(string systemTag, string title, short percent, bool show);
        void OnDownloadFinished(string invokeId, bool success);
        void OnUploadFinished(string invokeId, bool success);
    }

    public interface IDtmScanEvents
    {
        void OnScanResponse(string invokeId, string response);
    }

    public interface IDtmSingleDeviceDataAccessEvents
    {
        void OnItemListResponse(string invokeId, string response);
        void OnReadResponse(string invokeId, string response);
    }

    public interface IFdtActiveX
    {
        bool OpenActiveXControlRequest(string systemTag, string functionCall);
        bool CloseActiveXControlRequest(string invokeId);
    }

    public interface IFdtDialog
    {
        string UserDialog(string systemTag, string userMessage);
    }

    /// <summary>Project topology of the frame. Tag lists are FDT XML documents.</summary>
    public interface IFdtTopology
    {
        IDtm GetDtmForSystemTag(string systemTag);
        bool ReleaseDtmForSystemTag(string systemTag);
        string GetChildNodes(string systemTag, string channelPath);
        string GetParentNodes(string systemTag);
        string CreateChild(string deviceType, string channelPath);
        bool DeleteChild(string systemTag, string channelPath);
    }
}
