namespace Ixmetia.DTMKit.FDT
{
    /// <summary>State of the DTM in the FDT state machine (Kernel.NewState).</summary>
    public enum DTMState
    {
        Undefined,
        Up,
        NewCreated,
        ExistingCreated,
        NewEnabled,
        Configured,
        Running,
        CommunicationSet,
        GoingOnline,
        Online,
        GoingOffline,
        Zombie,
        Destroyed
    }

    /// <summary>FDT dataSetState (XML.Util.ToXML writes the schema names).</summary>
    public enum DataSetState
    {
        AllDataLoaded,
        Default,
        InvalidModified,
        ValidModified
    }

    /// <summary>Where the values of a data set come from.</summary>
    public enum DataSourceState
    {
        Offline,
        Online,
        ModifiedValue
    }

    /// <summary>FDT storageState.</summary>
    public enum StorageState
    {
        Persistent,
        Transient
    }

    /// <summary>FDT userLevel, parsed case-insensitively from the frame's XML; levels rise.</summary>
    public enum UserLevel
    {
        Observer,
        Operator,
        Maintenance,
        PlanningEngineer
    }

    /// <summary>FDT operationPhase.</summary>
    public enum OperationPhase
    {
        Commissioning
    }

    /// <summary>FDT applicationId, written into the functions document by name.</summary>
    public enum ApplicationID
    {
        fdtConfiguration,
        fdtOnlineParameterize,
        fdtOnlineCompare,
        fdtOfflineCompare,
        fdtObserve,
        // Functions the level-control DTMs offer only in the communication DTM, or in every DTM.
        CommunicationDTM,
        AllDTM
    }
}

namespace Ixmetia.DTMKit.XML
{
    /// <summary>FDTUserMessage messageType.</summary>
    public enum MessageTypesEnum
    {
        messageInformation,
        messageQuestion,
        messageExclamation,
        messageStop
    }

    /// <summary>FDTUserMessage messageButtons.</summary>
    public enum MessageButtonsEnum
    {
        buttonsOk,
        buttonsOkCancel,
        buttonsYesNo,
        buttonsYesNoCancel
    }

    /// <summary>FDTUserMessage messageDefault.</summary>
    public enum MessageDefaultEnum
    {
        buttonOk,
        buttonCancel,
        buttonYes,
        buttonNo
    }

    /// <summary>FDTUserMessage resultMessage, parsed from the frame's answer.</summary>
    public enum ResultMessageEnum
    {
        nobutton,
        buttonOk,
        buttonCancel,
        buttonYes,
        buttonNo
    }

    public enum ResultStatusEnum
    {
        ok
    }
}

namespace Ixmetia.DTMKit.Localisation
{
    /// <summary>State icons; the name is the icon's resource file name.</summary>
    public enum FDTStateIcon
    {
        USER,
        InvalidValue,
        ValueIsChangedByUser,
        RefreshOn,
        RefreshOff,
        Error,
        ErrorApplied,
        MediumError,
        Caution,
        ALERT,
        Datalogger_off,
        Datalogger_play,
        Datalogger_record,
        PING,
        DISCONNECT_1,
        IMPORT,
        EXPORT,
        CONFIG_PARAMS,
        LIVE_SERVICES,
        WIZARDS
    }
}

namespace Ixmetia.DTMKit.ErrorHandling
{
    public enum ErrorNumber
    {
        Assertment,
        FDT_Call,
        FDT_Persist,
        FileFormatNotFit
    }
}

namespace Ixmetia.DTMKit.Sequencing
{
    public enum WorkstepState
    {
        Waiting,
        Running,
        DoneOK,
        DoneFailed
    }

    public delegate void WorkflowDelegate(Workflow workflow);
    public delegate void WorkstepDelegate(Workstep workstep);
    public delegate void WorkstepInterruptedDelegate(Workstep workstep);
}

namespace Ixmetia.DTMKit.DeviceDescription
{
    /// <summary>What a ParameterChangedEventArgs reports.</summary>
    public enum ChangeElement
    {
        ValueChanged,
        ValidityChanged,
        InstanceValueChanged,
        DependentParameterChanged,
        UnitChanged,
        BrotherValueChanged,
        UploadValueChanged,
        GlobalSiblingValueChanged,
        ValueOfHintParameterChanged
    }

    /// <summary>Whether a parameter belongs to one device or is shared by all (global).</summary>
    public enum DomainEnum
    {
        Device,
        Global
    }

    public delegate void DataSetStateChangedEventHandler(object sender, DataSetChangedEventArgs e);

    public class DataSetChangedEventArgs : System.EventArgs
    {
        public DataSetChangedEventArgs(FDT.DataSetState currentDataSetState)
        {
            CurrentDataSetState = currentDataSetState;
        }

        public FDT.DataSetState CurrentDataSetState { get; }
    }
}

namespace Ixmetia.DTMKit.Engine
{
    public delegate void DTMStateChangedDelegate(FDT.DTMState newState);
    public delegate bool OnSetCommunicationDelegate();
    public delegate void ProgressChangedDelegate(short value, bool progressOn);
}

namespace Ixmetia.DTMKit.Engine.Channel
{
    public delegate void NumberChildsChangedEventhandler(object sender, NumberOfChildsChangedEventArgs e);
}
