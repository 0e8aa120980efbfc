/*
 * Exposes a single constant pipe-separated string through a static property.
 */
namespace DRASATOR.BusinessModel
{
    public class Config
    {
        public static string StringResource => "DRASATOR.BusinessModel|ResourceStrings|";
    }
}
