/*
 * Evaluates a sixth-degree polynomial with coefficients at keys 678 to 684 at the point x five
 * sixths of the way from the value at key 675 to the value at key 676. Empty strings count as 0,
 * and a missing key among the nine throws KeyNotFoundException.
 */
using System.Collections.Generic;
using DRASATOR.VdmaImport.Infrastucture.Workers;

namespace DRASATOR.VdmaImport.Infrastucture.Functions
{
    public class FormulaShaftPowerP5 : BaseParamFormula
    {
        public override decimal CalculateParamValue(Dictionary<int, string> vdmaParameters)
        {
            var parsedParams = TryParseAllParameters(vdmaParameters);
            // The point x is rebuilt inside every term. Example: if 675=0, 676=12, keys 678, 679
            // and 680 are 1 and the rest are 0, then x is about 10 and the result is about 1 + 10
            // + 100 = 111.
            return parsedParams[678]
                   + parsedParams[679]
                   * (parsedParams[675] + 0.8333333333333333333333333333M * (parsedParams[676] - parsedParams[675]))
                   + parsedParams[680]
                   * MathExtensions.Pow(
                       parsedParams[675] + 0.8333333333333333333333333333M * (parsedParams[676] - parsedParams[675]),
                       2)
                   + parsedParams[681]
                   * MathExtensions.Pow(
                       parsedParams[675] + 0.8333333333333333333333333333M * (parsedParams[676] - parsedParams[675]),
                       3)
                   + parsedParams[682]
                   * MathExtensions.Pow(
                       parsedParams[675] + 0.8333333333333333333333333333M * (parsedParams[676] - parsedParams[675]),
                       4)
                   + parsedParams[683]
                   * MathExtensions.Pow(
                       parsedParams[675] + 0.8333333333333333333333333333M * (parsedParams[676] - parsedParams[675]),
                       5)
                   + parsedParams[684]
                   * MathExtensions.Pow(
                       parsedParams[675] + 0.8333333333333333333333333333M * (parsedParams[676] - parsedParams[675]),
                       6);
        }
    }
}
