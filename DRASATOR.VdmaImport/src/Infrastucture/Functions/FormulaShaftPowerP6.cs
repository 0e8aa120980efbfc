/*
 * Evaluates the sixth-degree polynomial with coefficients at keys 678 to 684 directly at the value
 * of key 676, without interpolating, so key 675 is not read. Example: 678=1, 679=2, 676=3 and the
 * rest 0 give 1 + 6 = 7.
 */
using System.Collections.Generic;
using DRASATOR.VdmaImport.Infrastucture.Workers;

namespace DRASATOR.VdmaImport.Infrastucture.Functions
{
    public class FormulaShaftPowerP6 : BaseParamFormula
    {
        public override decimal CalculateParamValue(Dictionary<int, string> vdmaParameters)
        {
            var parsedParams = TryParseAllParameters(vdmaParameters);
            return parsedParams[678]
                   + parsedParams[679] * parsedParams[676]
                   + parsedParams[680] * MathExtensions.Pow(parsedParams[676], 2)
                   + parsedParams[681] * MathExtensions.Pow(parsedParams[676], 3)
                   + parsedParams[682] * MathExtensions.Pow(parsedParams[676], 4)
                   + parsedParams[683] * MathExtensions.Pow(parsedParams[676], 5)
                   + parsedParams[684] * MathExtensions.Pow(parsedParams[676], 6);
        }
    }
}
