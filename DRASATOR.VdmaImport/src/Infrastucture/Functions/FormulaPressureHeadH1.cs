/*
 * Evaluates a sixth-degree polynomial with coefficients at keys 666 to 672 at the point x one
 * sixth of the way from the value at key 675 to the value at key 676. Empty strings count as 0,
 * and a missing key among the nine throws KeyNotFoundException.
 */
using System.Collections.Generic;
using DRASATOR.VdmaImport.Infrastucture.Workers;

namespace DRASATOR.VdmaImport.Infrastucture.Functions
{
    public class FormulaPressureHeadH1 : BaseParamFormula
    {
        public override decimal CalculateParamValue(Dictionary<int, string> vdmaParameters)
        {
            var parsedParams = TryParseAllParameters(vdmaParameters);
            // The point x is rebuilt inside every term. Example: if 675=0, 676=12, keys 666, 667
            // and 668 are 1 and the rest are 0, then x is about 2 and the result is about 1 + 2 +
            // 4 = 7.
            return parsedParams[666]
                   + parsedParams[667]
                   * (parsedParams[675] + 0.1666666666666666666666666667M * (parsedParams[676] - parsedParams[675]))
                   + parsedParams[668]
                   * MathExtensions.Pow(
                       parsedParams[675] + 0.1666666666666666666666666667M * (parsedParams[676] - parsedParams[675]),
                       2)
                   + parsedParams[669]
                   * MathExtensions.Pow(
                       parsedParams[675] + 0.1666666666666666666666666667M * (parsedParams[676] - parsedParams[675]),
                       3)
                   + parsedParams[670]
                   * MathExtensions.Pow(
                       parsedParams[675] + 0.1666666666666666666666666667M * (parsedParams[676] - parsedParams[675]),
                       4)
                   + parsedParams[671]
                   * MathExtensions.Pow(
                       parsedParams[675] + 0.1666666666666666666666666667M * (parsedParams[676] - parsedParams[675]),
                       5)
                   + parsedParams[672]
                   * MathExtensions.Pow(
                       parsedParams[675] + 0.1666666666666666666666666667M * (parsedParams[676] - parsedParams[675]),
                       6);
        }
    }
}
