/*
 * Declares the pressure conditions as an enum of 22 values, with Void first and then Condition0
 * through Condition20 in order.
 */
using System;
using DRASATOR.DlStKit.BaseLib;
using DRASATOR.DlStKit.PumpWare.Lib.MenuStructur;
using DRASATOR.DlStKit.BaseLib.DeviceDBHelper;
using DRASATOR.DlStKit.IBaseLib.Parameter;
using DRASATOR.DlStKit.IBaseLib.Logging;
namespace DRASATOR.DlStKit.PumpWare.Lib.Knowledge
{
    /// <summary>
    /// Bedingungen zur Bestimmung von Shuttofpressurepoints
    /// Zuordnung von Pumpenkurven zum Druckbereich
    /// B: 0-7
    /// A: 8-20
    /// </summary>
    public enum PressureCondition
    {
        /// <summary>
        /// Void is the first member, so it has the underlying value 0 and is what an unset
        /// PressureCondition holds; ConditionN therefore has the value N+1, for example Condition7
        /// is 8.
        /// </summary>
        Void
        , Condition0
        , Condition1
        , Condition2
    , Condition3
    , Condition4
    , Condition5
    , Condition6
    , Condition7
    , Condition8
    , Condition9
    , Condition10
    , Condition11
    , Condition12
    , Condition13
    , Condition14
    , Condition15
    , Condition16
    , Condition17
    , Condition18
    , Condition19
    , Condition20
    }
}
