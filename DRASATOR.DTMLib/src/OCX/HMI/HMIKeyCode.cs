/*
 * Codes for the HMI's thirteen keys, numbered 0 to 12 in declaration order.
 */
namespace DRASATOR.DTMLib.OCX.HMI
{
  public enum HMIKeyCode
  {
    KeyOperational = 0,
    KeyDiagnostic = 1,
    KeySettings = 2,
    KeyInformation = 3,
    KeyUp = 4,
    KeyEsc = 5,
    KeyOk = 6,
    KeyHelp = 7,
    KeyDown = 8,
    KeyManual = 9,
    KeyOff = 10,
    KeyAuto = 11,
    KeyFunction = 12
  }
}
