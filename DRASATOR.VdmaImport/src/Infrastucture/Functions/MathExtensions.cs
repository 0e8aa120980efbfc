/*
 * Raises a decimal to a whole power by repeated multiplication: an exponent of 0 gives 1, and
 * Pow(3, 4) steps through 3, 9, 27, 81.
 */
namespace DRASATOR.VdmaImport.Infrastucture.Functions
{
    public static class MathExtensions
    {
        public static decimal Pow(decimal @base, decimal exponent)
        {
            if (exponent == 0)
            {
                return 1;
            }

            var result = @base;
            var counter = 1;

            while (counter < exponent)
            {
                result *= @base;
                counter++;
            }

            return result;
        }
    }
}
