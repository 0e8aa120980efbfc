/*
 * Lists view node kinds from Unknown at 0 to DigitalIOView at 8, with names and order matching
 * ViewType.
 */
using System;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu
{
    [Serializable]
    public enum XmlViewNodeType
    {
        Unknown,

        MeasurementView,

        TimeView,

        DateView,

        TimeAndDateView,

        ProgressBarView,

        ProcessView,

        PumpStateView,

        DigitalIOView
    }
}
