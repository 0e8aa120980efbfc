/*
 * Explicit numeric identifiers for two pump drive functions: flux reduction and digital input
 * monitoring.
 */
namespace DRASATOR.PumpDriveLib.DTMHandler
{
    public enum PumpDriveFunctionIds
    {
        FluxReduction = 1010,
        DigitalInputsMonitor = 1020,
    }
}
