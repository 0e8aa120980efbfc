/*
 * Declares the contracts that toolkit code uses in place of concrete classes: the kernel's
 * services (state, events, dialogs, logging, progress, configuration, communication), the DTM
 * topology, the business object's remote events, DTM2 components and views, and access rights.
 * Only signatures appear here, and the behaviour sits in the implementing classes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DRASATOR.IDTMLib.ProgressBar;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Configuration;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Trace;
using Ixmetia.DTMKit.XML;
using Ixmetia.IDTMKit.DtmFunctions;
using Jigfdt.Fdt100;

namespace Ixmetia.DTMKit.Engine
{
    /// <summary>The kernel as its users see it: the members of Kernel they call.</summary>
    public interface IKernel
    {
        ILocalizationManager Localization { get; }
        ILogging Logging { get; }
        DTMState State { get; }
        void NewState(DTMState newstate);
        event DTMStateChangedDelegate DTMStateChanged;
        /// <summary>
        /// Handlers return bool, and when several are subscribed, invoking the event yields only
        /// the last handler's result.
        /// </summary>
        event OnSetCommunicationDelegate OnSetCommunicationEvent;
        event EventHandler<UserRightsChangedEventArgs> UserRightsChanged;
        void OnError(string msg);
        void OnError(string msg, Exception ex);
        void OnQuanevelInfoDialog(string text, string title);
        void OnQuanevelWarningDialog(string text, string title);
        /// <summary>
        /// Unlike the info and warning dialogs, this one returns the pressed button as a
        /// ResultMessageEnum.
        /// </summary>
        ResultMessageEnum OnQuanevelDialog(string text, string caption, MessageTypesEnum messageType, MessageButtonsEnum messageButtons, MessageDefaultEnum defaultButton);
        IFdtCommunication IFdtCommunication { get; }
        IDtmEvents IDtmEvents { get; }
        ParameterSettings ParameterSettings { get; }
        XML.Manager XMLManager { get; }
        string SysTag { get; }
        string DeviceName { get; }
        IDtmFunctions2 DtmFunctions { get; }
        /// <summary>
        /// The maximum and current values are separate ints, so 3 of 10 steps is passed as (10, 3),
        /// not as a percentage.
        /// </summary>
        void ChangeProgress(int maxValue, int currentValue, string progressMessage);
        Icon ManufacturerIcon { get; }
        int LanguageId { get; }
        IProgressBar ProgressBar { get; }
        Parameters Parameters { get; }
        int GetDeviceId();
        bool CanFunctionExecute { get; set; }
        string Tag { get; }
        void OnPreparedToReleaseCommunication();
        bool IsDtmRemoteControlled { get; }
        IDTMKitRemote.AccessRights InitialUserAccessRights { get; }
        IDTMKitRemote.AccessRights GetCurrentDongleUserRights();
        KitLogger GetLogger(string loggerName);
        KitLogger ErrorLogger { get; }
        KernelConfiguration Configuration { get; }
        Channels Channels { get; }
    }

    /// <summary>
    /// Plain and FDT messages each have an info entry, plus error entries with or without the
    /// exception that caused them.
    /// </summary>
    public interface ILogging
    {
        void LogFdtInfo(string info);
        void LogInfo(string info);
        void LogError(string errorMessage);
        void LogError(string errorMessage, Exception exc);
        void LogFdtError(string errorMessage, Exception exc);
        void LogFdtError(string errorMessage);
    }

    /// <summary>
    /// DTMs are addressed by system tag strings, and some calls also hand back the tag of a DTM the
    /// caller is to release through an out parameter.
    /// </summary>
    public interface ITopologyManager
    {
        DtmNode GetCurrentDtmNode();
        DtmNode GetRootDtmNode();
        IDtm GetDtmForSystemTag(string tag);
        IDtm[] GetAllChildDTMs();
        IDtm[] GetChildDTMs2();
        bool RemoveChild(string systemTagChildDtm);
        string CreateChild(string devictype, int channelIndex);
        /// <summary>
        /// This typed overload returns the created IDtm, while the overload that takes the device
        /// type as text returns a string.
        /// </summary>
        IDtm CreateChild(DTMDeviceType devType, int channelIndex, out string systemTagOfDtmToRelease);
        bool ReleaseDtmForSystemTag(string tag);
        string[] GetChildNodes(string channelPath);
        /// <summary>
        /// TopologyManager asks the frame's topology for the tag's child nodes with an empty
        /// channel path, and it returns an empty array, never null, when the list is missing or any
        /// step throws.
        /// </summary>
        string[] GetSystemTagsChildDTMs(string systemTagDtm);
        IDtm GetRootDtm(out string systemTagOfDtmToRelease);
        string GetSystemTagParentDtm(string dtmSystemTag);
    }
}

namespace Ixmetia.DTMKit.Remoting
{
    /// <summary>Lets the toolkit raise the business object's events for remote clients.</summary>
    public interface IBOInternal
    {
        /// <summary>
        /// The transfer start and finish events both carry a requestUuid, and progress goes out as
        /// a percent, a text and an on flag.
        /// </summary>
        void RaiseDeviceTransferFinishedEvent(string requestUuid);
        void RaiseProgressChangedEvent(int progressPercent, string progressText, bool progressOn);
        void RaiseErrorOccurredEvent(string errorMessage);
        void RaiseResetExecutedEvent();
        void RaiseResetFinishedEvent();
        void RaiseDeviceTransferStartedEvent(string requestUuid, string ioCommand);
    }
}

namespace Ixmetia.DTMKit
{
    using Ixmetia.DTMKit.DeviceDescription;

    /// <summary>A DTM2 component: a control or helper bound to a data set and business object.</summary>
    public interface IDtm2Component
    {
        /// <summary>
        /// Childs holds nested IDtm2Component instances, so components form a tree.
        /// </summary>
        void InitDtm2(IParameterDataSetBase dataSet, DTMBObase BO);
        void OnlineStateChanged(bool isOnline);
        void PrepareToReleaseDTM2();
        List<IDtm2Component> Childs { get; }
    }

    /// <summary>A DTM function control opened by a communication DTM.</summary>
    public interface IDtmpoCommDtm
    {
        bool Init(int functionId, DTMBObase bo);
        bool PrepareToRelease();
    }

    /// <summary>A view told when it is shown or hidden.</summary>
    public interface IViewActivityTransmitter
    {
        void Activate();
        void Deactivate();
        bool IsActive { get; }
    }
}

namespace Ixmetia.DTMKit.DeviceDescription
{
    /// <summary>A data set handed to DTM2 components.</summary>
    public interface IParameterDataSetBase
    {
    }

    /// <summary>
    /// GetAccessLevel gives the rights as IDTMKitRemote.AccessRights and FromFdtRights takes
    /// FDT.AccessRights, so one object serves both forms.
    /// </summary>
    public interface IAccessRights
    {
        bool Check(IAccessRights rights);
        IAccessRights Copy();
        IDTMKitRemote.AccessRights GetAccessLevel();
        void FromFdtRights(FDT.AccessRights fdtRights);
    }
}
