/*
 * Declares an internal class with no state and an empty constructor.
 */
namespace DRASATOR.DlStKit.PumpWare.Lib.Tests
{
    class OpenFileDialog
    {
        public OpenFileDialog()
        {
        }

    }
}
