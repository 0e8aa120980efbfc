/*
 * Registers a COM class under the given component categories through the standard categories
 * manager; any failure is logged and not rethrown.
 */
using System;

namespace Ixmetia.DTMKit.COMUtil
{
    public class Util
    {
        /* Register/Unregister routines */
        public static void COMRegister (Guid clsidDTM, Guid[] catids)
        {
            try
            {
                COMInterfaces.ICatRegister comCategories =
                    new COMInterfaces.StdComponentCategoriesMgr();
                // catids.GetLength(0) passes the array length as the category count.
                comCategories.RegisterClassImplCategories(ref clsidDTM, catids.GetLength(0), catids);
            }
            catch (Exception ex)
            {
                Trace.KitLogger.GetErrorLogger().Error(String.Empty, ex);
            }
        }

        public static void COMUnregister (Guid guid)
        {
        }
    }
}
