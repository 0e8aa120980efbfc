// Stand-in for the toolkit's remote contract assembly (Ixmetia.IDTMKitRemote): the access-right
// and domain enums, written from the project's callers.
using System;

namespace Ixmetia.IDTMKitRemote
{
    /// <summary>
    /// Access level of a user or needed for an element. The code compares levels with &lt; and &gt;=,
    /// so the levels rise with privilege: None &lt; Nobody &lt; Everybody &lt; Customer &lt; Service &lt;
    /// Factory &lt; Develop. Names that stand for the same level (the old lower-case XML names, the
    /// dongle names, the binary-loader names) share its value. -1 is no named level.
    /// </summary>
    [Serializable]
    public enum AccessRights
    {
        /// <summary>No level given (a parent that passes nothing down).</summary>
        Unknown = int.MinValue,

        None = 0,
        NONE = None,
        none = None,

        Nobody = 1,
        nobody = Nobody,

        Everybody = 2,
        everybody = Everybody,
        All = Everybody,
        allRights = Everybody,
        Anonymous = Everybody,
        DRASATOR_AccessRightView_Beginner = Everybody,

        Customer = 4,
        customer = Customer,
        User = Customer,
        Read = Customer,
        UserLevel = Customer,
        AccessLevel1 = Customer,

        Service = 8,
        service = Service,
        serviceUp = Service,
        ManufacturerLevel = Service,
        AccessLevel2 = Service,

        Factory = 16,
        factory = Factory,
        DRASATORService = Factory,
        AccessLevel3 = Factory,

        Develop = 32,
        develop = Develop,
        Developer = Develop,

        Admin = 64,
        ReadWriteOemRole = Admin,

        OEMService = 128,
        ReadWriteOemAdministratorRole = OEMService,

        Siemens = 256,

        /// <summary>The user's rights when no dongle check is made: every level is reached.</summary>
        DONGLE_GMD_CHECK_NONE = int.MaxValue - 1,

        /// <summary>No user level reaches these.</summary>
        ReadRightsDisabled = int.MaxValue,
        WriteRightsDisabled = int.MaxValue
    }

    /// <summary>Whether a parameter value belongs to one device or is shared.</summary>
    [Serializable]
    public enum Domain
    {
        Local,
        Global
    }
}
