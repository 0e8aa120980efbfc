/*
 * Returns the midpoint between the values at keys 675 and 676: with 675=10 and 676=40, exactly 10
 * + 0.5 × 30 = 25.
 */
using System.Collections.Generic;
using DRASATOR.VdmaImport.Infrastucture.Workers;

namespace DRASATOR.VdmaImport.Infrastucture.Functions
{
    public class FormulaDischargeVolumeQ3 : BaseParamFormula
    {
        public override decimal CalculateParamValue(Dictionary<int, string> vdmaParameters)
        {
            var parsedParams = TryParseAllParameters(vdmaParameters);
            return parsedParams[675] + 0.5M * (parsedParams[676] - parsedParams[675]);
        }
    }
}
