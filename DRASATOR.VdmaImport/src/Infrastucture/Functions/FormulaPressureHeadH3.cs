/*
 * Evaluates a sixth-degree polynomial with coefficients at keys 666 to 672 at the midpoint x of
 * the values at keys 675 and 676. Empty strings count as 0, and a missing key among the nine
 * throws KeyNotFoundException.
 */
using System.Collections.Generic;
using DRASATOR.VdmaImport.Infrastucture.Workers;

namespace DRASATOR.VdmaImport.Infrastucture.Functions
{
    public class FormulaPressureHeadH3 : BaseParamFormula
    {
        public override decimal CalculateParamValue(Dictionary<int, string> vdmaParameters)
        {
            var parsedParams = TryParseAllParameters(vdmaParameters);
            // The point x is rebuilt inside every term. Example: if 675=2, 676=4, 666=1, 667=2,
            // 668=1 and the rest are 0, then x is 3 and the result is exactly 1 + 6 + 9 = 16.
            return parsedParams[666]
                   + parsedParams[667]
                   * (parsedParams[675] + 0.5M * (parsedParams[676] - parsedParams[675]))
                   + parsedParams[668]
                   * MathExtensions.Pow(
                       parsedParams[675] + 0.5M * (parsedParams[676] - parsedParams[675]),
                       2)
                   + parsedParams[669]
                   * MathExtensions.Pow(
                       parsedParams[675] + 0.5M * (parsedParams[676] - parsedParams[675]),
                       3)
                   + parsedParams[670]
                   * MathExtensions.Pow(
                       parsedParams[675] + 0.5M * (parsedParams[676] - parsedParams[675]),
                       4)
                   + parsedParams[671]
                   * MathExtensions.Pow(
                       parsedParams[675] + 0.5M * (parsedParams[676] - parsedParams[675]),
                       5)
                   + parsedParams[672]
                   * MathExtensions.Pow(
                       parsedParams[675] + 0.5M * (parsedParams[676] - parsedParams[675]),
                       6);
        }
    }
}
