/*
 * Looks up the result in a DiametersStorage table using the raw strings at keys 210 and then 205,
 * without parsing them; if either key is absent from the input, KeyNotFoundException is thrown.
 */
using System.Collections.Generic;
using DRASATOR.VdmaImport.Infrastucture.Workers;
using DRASATOR.VdmaImport.Resources;

namespace DRASATOR.VdmaImport.Infrastucture.Functions
{
    public class FormulaFlangeDiameterD1 : BaseParamFormula
    {
        private readonly DiametersStorage _diametersStorage;

        public FormulaFlangeDiameterD1()
        {
            _diametersStorage = new DiametersStorage();
        }

        public override decimal CalculateParamValue(Dictionary<int, string> vdmaParameters)
        {
            return _diametersStorage.Diameters[vdmaParameters[210]][vdmaParameters[205]];
        }
    }
}
