/*
 * Parses all supplied parameters and returns the first parsed value; one entry gives its value, no
 * entries makes First throw.
 */
using System.Collections.Generic;
using System.Linq;
using DRASATOR.VdmaImport.Infrastucture.Workers;

namespace DRASATOR.VdmaImport.Infrastucture.Functions
{
    public class FormulaFluidDensity : BaseParamFormula
    {
        public override decimal CalculateParamValue(Dictionary<int, string> vdmaParameters)
        {
            return TryParseAllParameters(vdmaParameters).Values.First();
        }
    }
}
