/*
 * Unit converter contract: it exposes its conversion items as a list, and Convert returns an int
 * status while writing the converted value into ValueOut.
 */
using System.Collections.Generic;

namespace DRASATOR.DlStKit.IBaseLib.Converter
{
    /// <summary>
    /// Summary of IUnitConverter.
    /// </summary>
    public interface IUnitConverter
    {
        List<UnitConversionItem> ListOfConversionItems { get; }

        int Convert(double ValueIn, string UnitIn, string UnitOut, ref double ValueOut);
    }
} // namespace DRASATOR.DlStKit.IBaseLib.Converter
