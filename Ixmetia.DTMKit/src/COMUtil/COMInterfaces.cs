using System;
using System.Runtime.InteropServices;

namespace Ixmetia.DTMKit.COMUtil.COMInterfaces
{
    /// <summary>The Windows component categories manager (comcat.h), used to register the DTM categories.</summary>
    [ComImport, Guid("0002E012-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICatRegister
    {
        void RegisterCategories(int cCategories, IntPtr rgCategoryInfo);
        void UnRegisterCategories(int cCategories, [MarshalAs(UnmanagedType.LPArray)] Guid[] rgcatid);
        void RegisterClassImplCategories(ref Guid rclsid, int cCategories, [MarshalAs(UnmanagedType.LPArray)] Guid[] rgcatid);
    }

    /// <summary>Created with new: the categories manager coclass seen through ICatRegister.</summary>
    [ComImport, Guid("0002E012-0000-0000-C000-000000000046"), CoClass(typeof(StdComponentCategoriesMgrClass))]
    public interface StdComponentCategoriesMgr : ICatRegister
    {
    }

    [ComImport, Guid("0002E005-0000-0000-C000-000000000046")]
    public class StdComponentCategoriesMgrClass
    {
    }
}
