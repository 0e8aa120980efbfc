/*
 * Declares an internal class with no fields and an empty constructor.
 */
namespace DRASATOR.DlStKit.PumpWare.Lib
{
    class PumpTypeSeries
    {
        public PumpTypeSeries()
        {
        }

    }
}
