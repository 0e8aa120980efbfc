/*
 * Declares a class with only an empty public constructor and no members.
 */
using System.Windows.Forms;

namespace DRASATOR.HA
{
    public class ResourceConfig
    {
        public ResourceConfig()
        { 
        }
        
    }
}
