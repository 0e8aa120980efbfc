/*
 * Declares an empty ResourceConfig class with no members.
 */
using System.Resources;

namespace DRASATOR.BCA
{
    public class ResourceConfig
    {
    }

}
