/*
 * Parses all parameters and returns the first parsed decimal; one entry gives its value, and an
 * empty input throws.
 */
using System.Collections.Generic;
using System.Linq;
using DRASATOR.VdmaImport.Infrastucture.Workers;

namespace DRASATOR.VdmaImport.Infrastucture.Functions
{
    public class FormulaPMax : BaseParamFormula
    {
        public override decimal CalculateParamValue(Dictionary<int, string> vdmaParameters)
        {
            return TryParseAllParameters(vdmaParameters).Values.First();
        }
    }
}
