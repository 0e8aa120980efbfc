/*
 * Adapts the shared DTM HMI control to the pump drive by supplying its display layout and
 * forwarding keypad presses to the device. The key handler maps each HMI key code to the coil
 * address of the same name and sends it through the kernel's online manager as a single keypad
 * command.
 */
using DRASATOR.DTMLib.OCX.HMI;

namespace DRASATOR.PumpDriveLib.OCX
{
  /// <summary>
  /// Control for HMI
  /// </summary>
  public class HMIControl : DRASATOR.DTMLib.OCX.HMI.HMIControl
  {
    /// <summary>
    /// Default constructor
    /// </summary>
    public HMIControl()
      : base()
    {
      // Runs after the base constructor has finished, then sets the background image from this
      // type's resources and the control name.
      InitializeComponent();            
    }

    /// <summary>
    /// Setup display properties
    /// </summary>
    protected override DisplayConfiguration ConfigureDisplay()
    {
      // Builds a fresh configuration on each call, describing a 6-row by 16-column character grid
      // (96 cells) in monospaced Courier New sized in pixels. The normal and invert brushes and
      // pens use opposite colours, so inverted cells swap white and black.
      return
        new DisplayConfiguration
        {
          mRows = 6,
          mColumns = 16,
          mTrack = 70,
          mTopPortion = false,
          mBottomUnit = false,
          mCenterValue = false,
          mLimitDigits = 5,
          mFont = new System.Drawing.Font("Courier New", 19, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel),
          mBigFont = new System.Drawing.Font("Courier New", 45, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel),
          mSmallFont = new System.Drawing.Font("Courier New", 19, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel),
          mFrameBrush = System.Drawing.Brushes.Black,
          mNormalBrush = System.Drawing.Brushes.White,
          mInvertBrush = System.Drawing.Brushes.Black,
          mNormalPen = System.Drawing.Pens.Black,
          mInvertPen = System.Drawing.Pens.White,
        };
    }

    /// <summary>
    /// Component initialization
    /// </summary>
    private void InitializeComponent()
    {
      this.BackgroundImage = ((System.Drawing.Image)(new System.Resources.ResourceManager(typeof(HMIControl)).GetObject("$this.BackgroundImage")));
      this.Name = "HMIControl";
    }

    /// <summary>
    /// Translates an HMI key into a fieldbus coil address and sends it to the device as a keypad
    /// command.
    /// </summary>
    protected override void OnKey(HMIKeyCode key)
    {
      // Precondition: the kernel must be a DRASATOR Kernel and its online manager a
      // Parameter.OnlineManager; otherwise the 'as' casts give null and the key press throws.
      Parameter.OnlineManager onlineManager = (this.DTM.Kernel as DRASATOR.DTMLib.Engine.Kernel).DRASATORParameters.DRASATOROnlineManager as Parameter.OnlineManager;
      // Every key uses this same command index; only the coil value that accompanies it differs.
      int keypadCmdIndex = 247;
      // The default matters because any key code not listed in the switch below is sent as KeyEsc.
      Devices.Fieldbus.CoilAddress keypadValue = Devices.Fieldbus.CoilAddress.KeyEsc;

      // Thirteen one-to-one cases, each mapping an HMIKeyCode to the CoilAddress of the same name.
      switch (key)
      {
        case HMIKeyCode.KeyOperational:
          keypadValue = Devices.Fieldbus.CoilAddress.KeyOperational;
          break;
        case HMIKeyCode.KeyDiagnostic:
          keypadValue = Devices.Fieldbus.CoilAddress.KeyDiagnostic;
          break;
        case HMIKeyCode.KeySettings:
          keypadValue = Devices.Fieldbus.CoilAddress.KeySettings;
          break;
        case HMIKeyCode.KeyInformation:
          keypadValue = Devices.Fieldbus.CoilAddress.KeyInformation;
          break;
        case HMIKeyCode.KeyUp:
          keypadValue = Devices.Fieldbus.CoilAddress.KeyUp;
          break;
        case HMIKeyCode.KeyEsc:
          keypadValue = Devices.Fieldbus.CoilAddress.KeyEsc;
          break;
        case HMIKeyCode.KeyOk:
          keypadValue = Devices.Fieldbus.CoilAddress.KeyOk;
          break;
        case HMIKeyCode.KeyHelp:
          keypadValue = Devices.Fieldbus.CoilAddress.KeyHelp;
          break;
        case HMIKeyCode.KeyDown:
          keypadValue = Devices.Fieldbus.CoilAddress.KeyDown;
          break;
        case HMIKeyCode.KeyManual:
          keypadValue = Devices.Fieldbus.CoilAddress.KeyManual;
          break;
        case HMIKeyCode.KeyOff:
          keypadValue = Devices.Fieldbus.CoilAddress.KeyOff;
          break;
        case HMIKeyCode.KeyAuto:
          keypadValue = Devices.Fieldbus.CoilAddress.KeyAuto;
          break;
        case HMIKeyCode.KeyFunction:
          keypadValue = Devices.Fieldbus.CoilAddress.KeyFunction;
          break;
      }

      // Sent once per key press, with no check of the result here.
      onlineManager.KeyPadCommand(keypadCmdIndex, keypadValue);
    }
  }
}
