/*
 * Maps register names to the numeric internal ids of device parameters. The enum is backed by
 * uint, and every value, the largest being 268436113, also fits in a positive int. Many values are
 * written as a base plus an offset, so related registers group around 4096 (0x1000), 16384
 * (0x4000), 65536, 131072 (0x20000), 196608 (0x30000) and 0x30100. Curve points step by 2, other
 * series by 1. The value 4672 carries two names.
 */
namespace DRASATOR.DTMLib
{
        /// <summary>
    /// Dictionary of all used/friendly used parameters in PS 1.0
    /// </summary>
    public enum StandardRegisters : uint
    {
        StartStopDrive = 2,
        ProductId = 65561,
        ParameterSet = 1984,  //1 = Master-Slave Basic
        FirmwareVersion = 65562,
        FactoryReset = 65549,
        MessageSettings = 65555,
        /// <summary>
        /// 0x1900
        /// </summary>
        MessageSettingsFunction = 6400, // FBM area
        /// <summary>
        /// The four message settings below are consecutive, from 0x10000291 to 0x10000294. They are
        /// the only values above 0x3011F, and they stay within uint and int range.
        /// </summary>
        MessageSettingsPriority = 268436113,
        MessageSettingsTrafficLight = 268436114,
        MessageSettingsFaultOnHold = 268436115,
        MessageSettingsPumpStartStopBase = 268436116,

        NumberOfPumps = 4640,
        TotalNumberOfPumps = 4217,

        /// <summary>
        /// PumpStatus1 = 65936 (0x10190). PumpStatus2 and 3 follow at +16 and +32, and 4 to 6
        /// continue at +33 to +35, so 3 to 6 are the consecutive ids 65968 to 65971.
        /// </summary>
        PumpStatus1 = 65536 + 400,
        PumpStatus2 = 65536 + 400 + 16,
        PumpStatus3 = 65536 + 400 + 32,
        /// <summary>
        /// Pump Physical State (09.03.2012)
        /// </summary>
        PumpStatus4 = 65536 + 400 + 33,
        /// <summary>
        /// Pump Running State (09.03.2012)
        /// </summary>
        PumpStatus5 = 65536 + 400 + 34,
        PumpStatus6 = 65536 + 400 + 35,
        /// <summary>
        /// Offsets from 131072 (0x20000): digital inputs at +0, OperatingMode at +1, load at +2,
        /// the two adaption functions at +0x0D and +0x0E, and running hours, starts and
        /// LogInDevelop at +32, +33 and +34.
        /// </summary>
        PumpStatusLoad = 131072 + 2,
        PumpStatusRunningHours = 131072 + 32,
        /// <summary>
        /// Pump Start/Stop State
        /// </summary>
        PumpStatusNumberOfPumpStarts = 131072 + 33,
        PumpStatusDigitalInputs = 131072,
        /// <summary>
        /// 0x1010
        /// </summary>
        SystemPressure = 4096 + 16,
        InletPressure = 4160,
        UsedSetpoint = 4216,
        PressureUnit = 4528,
        LogInDevelop = 131072 + 34,
        /// <summary>
        /// Hex offsets from 4096: TankLevel is 0x1050 (4176), Temperature 0x1070,
        /// PosSupplySelection 0x1072 and PosSupplySelPercent 0x1074.
        /// </summary>
        TankLevel = 4096 + 0x0050,
        ActInletCondition = 4192,
        Temperature = 4096 + 0x0070,
        PosSupplySelection = 4096 + 0x0072,
        PosSupplySelPercent = 4096 + 0x0074,
        /// <summary>
        /// 4096 + 512 + 64 = 4672 (0x1240), the same value as DischargeMode. Both names compare
        /// equal, Enum.GetName may return either one, and a switch cannot use both as case labels.
        /// </summary>
        Discharge       = 4096 + 512 + 64,
        RatedMotorPowerParam = 4954,
        RatedPumpSpeedParam = 4960,
        PressureNominal = 4992,
        /// <summary>
        /// Works out to 4688 (0x1250). InletSuctionSide is 4656 (0x1230), SuctionLowLimit 4832
        /// (0x12E0) and SuctionHighLimit 4848 (0x12F0).
        /// </summary>
        WsdMode         = 4096 + 512 + 64 + 16,
        InletSuctionSide= 4096 + 512 + 32 + 16,
        SuctionLowLimit = 4096 + 512 + 128 + 64 + 32,
        SuctionHighLimit = 4096 + 512 + 128 + 64 + 32 + 16,
        /// <summary>
        /// An alias of Discharge (4672), not a separate register value.
        /// </summary>
        DischargeMode = 4096 + 512 + 64, //0 Linear 1 Curve
        /// <summary>
        /// Unit registers sit 16 apart: PressureUnit 4528 (0x11B0), WaterHeightUnit 4544 (0x11C0)
        /// and TemperatureUnit 4560 (0x11D0).
        /// </summary>
        TemperatureUnit = 4096 + 256 + 128 + 64 + 16,
        WaterHeightUnit = 4096 + 256 + 128 + 64,
        /// <summary>
        /// Q1 to Q7 run from 12380 to 12392 in steps of 2. PressureHeadH1 to H7 continue from 12394
        /// to 12406, and ShaftPowerP1 to P7 run from 12410 to 12422. Point n of each curve is base
        /// + 2*(n-1); for example, H4 = 12394 + 6 = 12400.
        /// </summary>
        DischargeVolQ1  = 12380,
        DischargeVolQ2  = 12382,
        DischargeVolQ3  = 12384,
        DischargeVolQ4  = 12386,
        DischargeVolQ5  = 12388,
        DischargeVolQ6  = 12390,
        DischargeVolQ7  = 12392,
        Qpot            = 12374,
        /// <summary>
        /// 0x4600..0x4604
        /// </summary>
        Qgw1            = 17920,
        /// <summary>
        /// Qgw2 and Qgw3 are 0x4602 and 0x4604, each 2 above the one before.
        /// </summary>
        Qgw2            = 17922,
        Qgw3            = 17924,
        PressureHeadMinimum = 21026,
        PressureHeadH1  = 12394,
        PressureHeadH2  = 12396,
        PressureHeadH3  = 12398,
        PressureHeadH4  = 12400,
        PressureHeadH5  = 12402,
        PressureHeadH6  = 12404,
        PressureHeadH7  = 12406,
        RequestPointH   = 28685,
        RequestPointQ   = 28683,
        ShaftPowerP1    = 12410,
        ShaftPowerP2    = 12412,
        ShaftPowerP3    = 12414,
        ShaftPowerP4    = 12416,
        ShaftPowerP5    = 12418,
        ShaftPowerP6    = 12420,
        ShaftPowerP7    = 12422,


        RatedFrequency  = 28795,

        /// <summary>
        /// 16384 + 13 = 16397 (0x400D). RatedVoltage (0x4006) and RatedPower (0x403C) share the
        /// 0x4000 base.
        /// </summary>
        RatedPumpSpeed = 16384 + 13,
        /// <summary>
        /// 0x0044
        /// </summary>
        Rho             = 0 + 4*16 + 4,
        RatedPower  = 16384 + 60, 
        RatedVoltage    = 16384 + 6,
        RatedCurrent    = 24663, 
        RatedCosPhi = 24665,

        OperationTimeTotal = 17681,
        OperationTimePump=   17719,
        PumpStarts=          17683,
        EffIcon=             17679,
        FlatCurveForm = 13061,

        AlternativeSetpoint = 6064,
        AdaptionMode = 6144,
        FunctionSameAdaptEveryDay = 131072 + 0x0D,
        SelectedDayOfWeek = 6184,
        FunctionDiffAdaptEveryDay = 131072 + 0x0E,
        /// <summary>
        /// Day pairs run Sunday to Saturday from 65700 to 65726, Off before On. For day d (Sunday =
        /// 0), Off = 65700 + 4*d and On = Off + 2; for example, Wednesday gives 65712 and 65714.
        /// </summary>
        SunAdaptSetpOff = 65700,
        SunAdaptSetpOn  = 65702,
        MonAdaptSetpOff = 65704,
        MonAdaptSetpOn  = 65706,
        TueAdaptSetpOff = 65708,
        TueAdaptSetpOn  = 65710,
        WedAdaptSetpOff = 65712,
        WedAdaptSetpOn  = 65714,
        ThuAdaptSetpOff = 65716,
        ThuAdaptSetpOn  = 65718,
        FriAdaptSetpOff = 65720,
        FriAdaptSetpOn  = 65722,
        SatAdaptSetpOff = 65724,
        SatAdaptSetpOn  = 65726,
        /// <summary>
        /// The differs-each-day hour and minute registers occupy 6192 to 6198. The same-each-day
        /// ones occupy 6176 to 6182, and SelectedDayOfWeek at 6184 sits between the two blocks.
        /// </summary>
        HourOnAdaptModeDiffEachDay = 6192,
        MinuteOnAdaptModeDiffEachDay = 6194,
        HourOffAdaptModeDiffEachDay = 6196,
        MinuteOffAdaptModeDiffEachDay = 6198,
        HourOnAdaptModeSameEachDay = 6176,
        MinuteOnAdaptModeSameEachDay = 6178,
        HourOffAdaptModeSameEachDay = 6180,
        MinuteOffAdaptModeSameEachDay = 6182,
        
        /// <summary>
        /// <para> Corresponds to the "System mode" selection in the operational menu</para>
        ///0 - Stop,
        ///1 - Automatic.
        /// </summary>
        OperatingMode = 131072 + 1, // 131072=0x20000
        PumpNumber      = 4240,
        PumpMode        = 4256,
        /// <summary>
        /// 0x17A0 is 6048.
        /// </summary>
        AverageInletPressure = 0x17A0,
        DepAverageInletPres = 66316,
        ClearHistory = 65540,
        /// <summary>
        /// RtcFunctionTime and RtcFunctionDate are 32779 and 32780 (0x800B, 0x800C).
        /// RtcSecondsOfDay is 512 + 195 = 707.
        /// </summary>
        RtcFunctionTime=     32768 + 11,
        RtcFunctionDate=     32768 + 12,
        RtcSecondsOfDay=     256 * 2 + 195,
        /// <summary>
        /// Year, month and day are 0x1450, 0x1460 and 0x1470 (5200, 5216, 5232), 16 apart.
        /// </summary>
        RtcYear=             4096 + 1024 + 80,
        RtcMonth=            16 + 4096 + 1024 + 80,
        RtcDay=              32 + 4096 + 1024 + 80,
        RootMenuFunctionService = 37121, 
        /// <summary>
        /// 6416 is 0x1910, 16 above MessageSettingsFunction at 0x1900. RootMenuActive follows at
        /// 6417.
        /// </summary>
        RootMenuSelection = 6416, //0 Pump 1 .. 4 Pump, 5 HMI, 6 Fbm, 7 CU
        RootMenuActive  = 6417,
        /// <summary>
        /// 0x5079 = 20601. The three pulse channels follow at 0x5080 to 0x5082, then 21 power
        /// polygon points from 0x5083 to 0x5097. Point n is 0x5083 + n; for example, point 10 is
        /// 0x508D.
        /// </summary>
        FrequencyPump   = 0x5079,
        WsdChannel0Pulses = 0x5080,
        WsdChannel1Pulses = 0x5081,
        WsdChannel2Pulses = 0x5082,
        PowerPolygonParameter0 = 0x5083,
        PowerPolygonParameter1 = 0x5083 + 1,
        PowerPolygonParameter2 = 0x5083 + 2,
        PowerPolygonParameter3 = 0x5083 + 3,
        PowerPolygonParameter4 = 0x5083 + 4,
        PowerPolygonParameter5 = 0x5083 + 5, 
        PowerPolygonParameter6 = 0x5083 + 6,
        PowerPolygonParameter7 = 0x5083 + 7,
        PowerPolygonParameter8 = 0x5083 + 8,
        PowerPolygonParameter9 = 0x5083 + 9,
        PowerPolygonParameter10 = 0x5083 + 10,
        PowerPolygonParameter11 = 0x5083 + 11,
        PowerPolygonParameter12 = 0x5083 + 12,
        PowerPolygonParameter13 = 0x5083 + 13,
        PowerPolygonParameter14 = 0x5083 + 14,
        PowerPolygonParameter15 = 0x5083 + 15,
        PowerPolygonParameter16 = 0x5083 + 16,
        PowerPolygonParameter17 = 0x5083 + 17,
        PowerPolygonParameter18 = 0x5083 + 18,
        PowerPolygonParameter19 = 0x5083 + 19,
        PowerPolygonParameter20 = 0x5083 + 20,

        // The numbers below are this project's own assignment (base 0x30000): no device data in the tree gives them.
        CODE = 196608,
        /// <summary>
        /// Offsets from 196608 (0x30000): +1 to +7, then +16 to +21 for the motor values.
        /// Q_HYD_DATA_n is base + 32 + n (0x30022 to 0x30027) and P_HYD_DATA_n is base + 48 + n
        /// (0x30032 to 0x30037).
        /// </summary>
        PumpReleased = 196608 + 1,
        ManagementLimitQmax = 196608 + 2,
        RATED_FLOW_RATE = 196608 + 3,
        RATED_HEAD = 196608 + 4,
        MinimumFlowRate = 196608 + 5,
        OptimalVolumeFlow = 196608 + 6,
        OptimalFlowRate = 196608 + 7,
        MOTOR1_POWER_ACTUAL = 196608 + 16,
        MOTOR1_CURRENT_ACTUAL = 196608 + 17,
        MOTOR1_SPEED_ACTUAL = 196608 + 18,
        MOTOR1_FREQUENCY_ACTUAL = 196608 + 19,
        MOTOR12_POWER_ACTUAL = 196608 + 20,
        INT_MOTOR_TEMPERATURE = 196608 + 21,
        Q_HYD_DATA_2 = 196608 + 32 + 2,
        Q_HYD_DATA_3 = 196608 + 32 + 3,
        Q_HYD_DATA_4 = 196608 + 32 + 4,
        Q_HYD_DATA_5 = 196608 + 32 + 5,
        Q_HYD_DATA_6 = 196608 + 32 + 6,
        Q_HYD_DATA_7 = 196608 + 32 + 7,
        P_HYD_DATA_2 = 196608 + 48 + 2,
        P_HYD_DATA_3 = 196608 + 48 + 3,
        P_HYD_DATA_4 = 196608 + 48 + 4,
        P_HYD_DATA_5 = 196608 + 48 + 5,
        P_HYD_DATA_6 = 196608 + 48 + 6,
        P_HYD_DATA_7 = 196608 + 48 + 7,

        // Pump system analysis (DRASATOR.PumpAnalyis): this project's own assignment (base 0x30100), since no device data in the tree gives these numbers.
        PumpInfo_StableRatedFlow = 0x30100 + 0,
        /// <summary>
        /// The 32 members from 0x30100 to 0x3011F each take one offset. Flows 1 to 7 sit at +1 to
        /// +7, heads 1 to 7 at +8 to +14, and motor powers 1 to 7 at +16 to +22. The block stays
        /// clear of the 0x30000 block, which ends at 0x30037.
        /// </summary>
        PumpInfo_StablePointFlow1 = 0x30100 + 1,
        PumpInfo_StablePointFlow2 = 0x30100 + 2,
        PumpInfo_StablePointFlow3 = 0x30100 + 3,
        PumpInfo_StablePointFlow4 = 0x30100 + 4,
        PumpInfo_StablePointFlow5 = 0x30100 + 5,
        PumpInfo_StablePointFlow6 = 0x30100 + 6,
        PumpInfo_StablePointFlow7 = 0x30100 + 7,
        PumpInfo_StablePointHead1 = 0x30100 + 8,
        PumpInfo_StablePointHead2 = 0x30100 + 9,
        PumpInfo_StablePointHead3 = 0x30100 + 10,
        PumpInfo_StablePointHead4 = 0x30100 + 11,
        PumpInfo_StablePointHead5 = 0x30100 + 12,
        PumpInfo_StablePointHead6 = 0x30100 + 13,
        PumpInfo_StablePointHead7 = 0x30100 + 14,
        PumpInfo_WaterColumn = 0x30100 + 15,
        PumpInfo_StablePointMotorPower1 = 0x30100 + 16,
        PumpInfo_StablePointMotorPower2 = 0x30100 + 17,
        PumpInfo_StablePointMotorPower3 = 0x30100 + 18,
        PumpInfo_StablePointMotorPower4 = 0x30100 + 19,
        PumpInfo_StablePointMotorPower5 = 0x30100 + 20,
        PumpInfo_StablePointMotorPower6 = 0x30100 + 21,
        PumpInfo_StablePointMotorPower7 = 0x30100 + 22,
        Settings_RatedPumpSpeed = 0x30100 + 23,
        SystemProper_PumpRatedSpeed = 0x30100 + 24,
        SystemProper_FluidDensity = 0x30100 + 25,
        SystemProper_PumpRatedPower = 0x30100 + 26,
        SystemProper_MotorRatedVoltage = 0x30100 + 27,
        Settings_IfServiceFactor = 0x30100 + 28,
        Settings_IfCosPhi = 0x30100 + 29,
        DevChar_FirmwareVersion = 0x30100 + 30,
        DevChar_FirmwareRevision = 0x30100 + 31,
    }
}
