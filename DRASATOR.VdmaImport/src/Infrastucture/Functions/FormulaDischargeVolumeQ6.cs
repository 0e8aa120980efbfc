/*
 * Converts the given parameters to decimals and returns the first one; a single-entry input gives
 * that value, and an empty input throws.
 */
using System.Collections.Generic;
using System.Linq;
using DRASATOR.VdmaImport.Infrastucture.Workers;

namespace DRASATOR.VdmaImport.Infrastucture.Functions
{
    public class FormulaDischargeVolumeQ6 : BaseParamFormula
    {
        public override decimal CalculateParamValue(Dictionary<int, string> vdmaParameters)
        {
            return TryParseAllParameters(vdmaParameters).Values.First();
        }
    }
}
