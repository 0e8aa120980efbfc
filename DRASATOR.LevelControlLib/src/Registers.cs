namespace DRASATOR.LevelControlLib
{
    /// <summary>
    /// The values are device key numbers sent as decimal text in command frames, so changing one
    /// changes what the device receives. Discharge and DischargeMode share 4672, so converting 4672
    /// back to a name cannot tell them apart.
    /// </summary>
    public enum Registers : uint
    {
        // keynbr 2
        StartStopDrive = 2,
        
        // keynbr 65561
        ProductId = 65561,
        
        // keynbr 1984
        ParameterSet = 1984,

        // keynbr 65562
        FirmwareVersion = 65562,

        // keynbr 65549
        FactoryReset = 65549,

        // keynbr 65555
        MessageSettings = 65555,

        // keynbr 268436113
        MessageSettingsPriority = 268436113,

        // keynbr 268436114
        MessageSettingsTrafficLight = 268436114,

        // keynbr 268436115
        MessageSettingsFaultOnHold = 268436115,

        // keynbr 268436116
        MessageSettingsPumpStartStopBase = 268436116,

        // keynbr 4640
        NumberOfPumps = 4640,

        // keynbr 4217
        TotalNumberOfPumps = 4217,

        // keynbr 131074
        PumpStatusLoad = 131074,    //PumpStatus Load value

        // keynbr 131104
        PumpStatusRunningHours = 131104, //PumpStatus Runningtime

        // keynbr 131105
        PumpStatusNumberOfPumpStarts = 131105,  //PumpStatus Number of pumpstarts

        // keynbr 131072
        PumpStatusDigitalInputs = 131072,  //PumpStatus Digital Inputs

        // keynbr 4112
        SystemPressure = 4112,

        // keynbr 4160
        InletPressure = 4160,

        // keynbr 4216
        UsedSetpoint = 4216,

        // keynbr 4528
        PressureUnit = 4528,

        // keynbr 131106
        LogInDevelop = 131106,

        // keynbr 4176
        TankLevel = 4176,

        // keynbr 4192  
        ActInletCondition = 4192,

        // keynbr 4208
        Temperature = 4208,

        // keynbr 4210
        PosSupplySelection = 4210,

        // keynbr 4212
        PosSupplySelPercent = 4212,

        // keynbr 4672
        Discharge = 4672,

        // keynbr 4992
        PressureNominal = 4992,

        /// keynbr 4688
        WsdMode = 4688,

        /// keynbr 4656
        InletSuctionSide = 4656,

        /// keynbr 4832
        SuctionLowLimit = 4832,

        /// keynbr 4848
        SuctionHighLimit = 4848,

        /// keynbr 4672
        DischargeMode = 4672,

        /// keynbr 4560
        TemperatureUnit = 4560,

        /// keynbr 4544
        WaterHeightUnit = 4544,

        /// keynbr 12380
        DischargeVolQ1 = 12380,

        /// keynbr 12382
        DischargeVolQ2 = 12382,

        /// keynbr 12384
        DischargeVolQ3 = 12384,

        /// keynbr 12386
        DischargeVolQ4 = 12386,

        /// keynbr 12388
        DischargeVolQ5 = 12388,

        /// keynbr 12390
        DischargeVolQ6 = 12390,

        /// keynbr 12392
        DischargeVolQ7 = 12392,

        /// keynbr 21026
        PressureHeadMinimum = 21026,

        /// keynbr 12394
        PressureHeadH1 = 12394,

        /// keynbr 12396
        PressureHeadH2 = 12396,

        /// keynbr 12398
        PressureHeadH3 = 12398,

        /// keynbr 12400
        PressureHeadH4 = 12400,

        /// keynbr 12402
        PressureHeadH5 = 12402,

        /// keynbr 12404
        PressureHeadH6 = 12404,

        /// keynbr 12406
        PressureHeadH7 = 12406,

        /// keynbr 28685
        RequestPointH = 28685,

        /// keynbr 28683
        RequestPointQ = 28683,

        /// keynbr 12374
        Qpot = 12374,

        /// keynbr 17920
        Qgw1 = 17920,

        /// keynbr 17922
        Qgw2 = 17922,

        /// keynbr 17924
        Qgw3 = 17924,

        /// keynbr 17681
        OperationTimeTotal = 17681,

        /// keynbr 17719
        OperationTimePump = 17719,

        /// keynbr 17683
        PumpStarts = 17683,

        /// keynbr 17679
        EffIcon = 17679,

        /// keynbr 13061
        FlatCurveForm = 13061,

        /// keynbr 6064
        AlternativeSetpoint = 6064,

        /// keynbr 6144
        AdaptionMode = 6144,

        /// keynbr 131085
        FunctionSameAdaptEveryDay = 131085,

        /// keynbr 6184
        SelectedDayOfWeek = 6184,

        /// keynbr 131086
        FunctionDiffAdaptEveryDay = 131086,

        /// keynbr 65700
        SunAdaptSetpOff = 65700,

        /// keynbr 65702
        SunAdaptSetpOn = 65702,

        /// keynbr 65704
        MonAdaptSetpOff = 65704,

        /// keynbr 65706
        MonAdaptSetpOn = 65706,

        /// keynbr 65708
        TueAdaptSetpOff = 65708,

        /// keynbr 65710
        TueAdaptSetpOn = 65710,

        /// keynbr 65712
        WedAdaptSetpOff = 65712,

        /// keynbr 65714
        WedAdaptSetpOn = 65714,

        /// keynbr 65716
        ThuAdaptSetpOff = 65716,

        /// keynbr 65718
        ThuAdaptSetpOn = 65718,

        /// keynbr 65720
        FriAdaptSetpOff = 65720,

        /// keynbr 65722
        FriAdaptSetpOn = 65722,

        /// keynbr 65724
        SatAdaptSetpOff = 65724,

        /// keynbr 65726
        SatAdaptSetpOn = 65726,

        /// keynbr 6192
        HourOnAdaptModeDiffEachDay = 6192,

        /// keynbr 6194
        MinuteOnAdaptModeDiffEachDay = 6194,

        /// keynbr 6196
        HourOffAdaptModeDiffEachDay = 6196,

        /// keynbr 6198
        MinuteOffAdaptModeDiffEachDay = 6198,

        /// keynbr 6176
        HourOnAdaptModeSameEachDay = 6176,

        /// keynbr 6178
        MinuteOnAdaptModeSameEachDay = 6178,

        /// keynbr 6180
        HourOffAdaptModeSameEachDay = 6180,

        /// keynbr 6182
        MinuteOffAdaptModeSameEachDay = 6182,

        /// keynbr 131073
        OperatingMode = 131073,

        /// keynbr 4240
        PumpNumber = 4240,

        /// keynbr 4256
        PumpMode = 4256,

        /// keynbr 6048
        AverageInletPressure = 6048,

        /// keynbr 66316
        DepAverageInletPres = 66316,

        /// keynbr 65540
        ClearHistory = 65540,

    }
}
