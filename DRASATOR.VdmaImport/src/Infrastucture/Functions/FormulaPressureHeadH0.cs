/*
 * Turns the supplied parameters into decimals and returns the first; with exactly one entry that
 * is the result, and with none First throws.
 */
using System.Collections.Generic;
using System.Linq;
using DRASATOR.VdmaImport.Infrastucture.Workers;

namespace DRASATOR.VdmaImport.Infrastucture.Functions
{
    public class FormulaPressureHeadH0 : BaseParamFormula
    {
        public override decimal CalculateParamValue(Dictionary<int, string> vdmaParameters)
        {
            return TryParseAllParameters(vdmaParameters).Values.First();
        }
    }
}
