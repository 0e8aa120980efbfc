/*
 * Returns the value at key 675 plus one third of its gap to key 676: with 675=10 and 676=40, about
 * 10 + 30/3 = 20.
 */
using System.Collections.Generic;
using DRASATOR.VdmaImport.Infrastucture.Workers;

namespace DRASATOR.VdmaImport.Infrastucture.Functions
{
    public class FormulaDischargeVolumeQ2 : BaseParamFormula
    {
        public override decimal CalculateParamValue(Dictionary<int, string> vdmaParameters)
        {
            var parsedParams = TryParseAllParameters(vdmaParameters);
            return parsedParams[675] + 0.3333333333333333333333333333M * (parsedParams[676] - parsedParams[675]);
        }
    }
}
