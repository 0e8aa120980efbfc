// Stand-in for the frame application's plug-in API (PWID.Enumerations): the enumerations the plug-ins use.
// Where callers spell one member several ways, the spellings share one value.
namespace PWID.Enumerations
{
    public enum QuaneVelEnumProjectNodeTyp
    {
        DTM = 1,
        Device = DTM,
        Node = DTM,
        PWEnumProjecttyp_Device = DTM,
        Composite = 2
    }

    public enum QuaneVelEnumNodeOnlineState
    {
        Offline = 0,
        iOffline = Offline,
        Bindet = 1,
        Online = 2,
        Connected = Online
    }

    public enum QuaneVelEnumMessageTypes
    {
        OK = 0,
        MbOk = OK,
        QuanevelTypeStandard = OK,
        MsgInformation = 1,
        MsgWarning = 2,
        mdbErrorCancel = 3
    }

    public enum QuaneVelEnumMessageReturn
    {
        MsgNoOrCancel = 0,
        MsgYesOrOK = 1
    }

    public enum QuaneVelEnumMenuTyp
    {
        TOOLS,
        NEWTAB,
        OBJECT,
        ARRANGEICONS,
        EMTViewToolBarProject,
        EMTViewToolBarElements
    }

    public enum QuaneVelEnumUserinterfaceType
    {
        Action = 1,
        Param = 2,
        mdbParameter = Param,
        QuanevelUiStandard = 3,
        QuanevelUiOnlineParameter = 4
    }

    public enum QuaneVelEnumObjectTyp
    {
        PluginManager = 1,
        ADDIN5 = 2
    }

    public enum QuaneVelEnumSaveMode
    {
        RedundantDoNotSave = 0,
        QuaneVelENumSMQuiet = RedundantDoNotSave
    }

    public enum QuaneVelEnumAddinTyp
    {
        NORMAL
    }
}
