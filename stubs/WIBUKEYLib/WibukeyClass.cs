// Stand-in for the WibuKey dongle's COM library (WIBUKEYLib). No dongle can be attached here, so this
// stand-in finds no subsystem and no box, and every box check fails with "no WibuKey box found".
namespace WIBUKEYLib
{
    public class WibukeyClass
    {
        /// <summary>The error code a check gives when no box is attached.</summary>
        public const int ErrorNoBoxFound = 32;

        private readonly WkList mUsedSubsystem = new WkList();
        private readonly WkList mUsedWibuBox = new WkList();

        public int DialogOptions { get; set; }

        public bool WkBoxSimUsed { get; set; }

        public int FirmCode { get; set; }

        public int UserCode { get; set; }

        public bool ExpirationDateCheckMode { get; set; }

        public int LastErrorCode { get; private set; }

        /// <summary>The subsystems (USB, LPT, network) with boxes: none.</summary>
        public WkList UsedSubsystem => mUsedSubsystem;

        /// <summary>The boxes of the current subsystem: none.</summary>
        public WkList UsedWibuBox => mUsedWibuBox;

        /// <summary>Checks for a box with FirmCode and UserCode; without a box it always fails.</summary>
        public void CheckBox()
        {
            LastErrorCode = ErrorNoBoxFound;
        }
    }

    /// <summary>A cursor over found subsystems or boxes; here the list is always empty.</summary>
    public class WkList
    {
        public bool EOF => true;

        public string SerialText => string.Empty;

        public void MoveFirst()
        {
        }

        public void MoveNext()
        {
        }
    }
}
