/*
 * Evaluates the sixth-degree polynomial with coefficients at keys 666 to 672 directly at the value
 * of key 676, without interpolating, so key 675 is not read. Example: 666=1, 667=2, 676=3 and the
 * rest 0 give 1 + 6 = 7.
 */
using System.Collections.Generic;
using DRASATOR.VdmaImport.Infrastucture.Workers;

namespace DRASATOR.VdmaImport.Infrastucture.Functions
{
    public class FormulaPressureHeadH6 : BaseParamFormula
    {
        public override decimal CalculateParamValue(Dictionary<int, string> vdmaParameters)
        {
            var parsedParams = TryParseAllParameters(vdmaParameters);
            return parsedParams[666]
                   + parsedParams[667] * parsedParams[676]
                   + parsedParams[668] * MathExtensions.Pow(parsedParams[676], 2)
                   + parsedParams[669] * MathExtensions.Pow(parsedParams[676], 3)
                   + parsedParams[670] * MathExtensions.Pow(parsedParams[676], 4)
                   + parsedParams[671] * MathExtensions.Pow(parsedParams[676], 5)
                   + parsedParams[672] * MathExtensions.Pow(parsedParams[676], 6);
        }
    }
}
