/*
 * Declares the creatable COM classes behind the curve, data and position interfaces. Constructing
 * one with new asks COM to create the object registered under that class's Guid. Each virtual
 * extern member has no managed body; the runtime supplies it and forwards the call to that COM
 * object under the same DispId as the matching interface member. ClassInterfaceType.None stops an
 * extra class interface from being generated, so the object's members are reached through the
 * interfaces it lists.
 */
namespace TRENDVIEWERLib {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// Class TVCurveClass
    /// </summary>
    [ComImport()]
    [Guid("37DFA78F-9414-414B-B7DA-C079075F85B0")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class TVCurveClass : ITVCurve, TVCurve {
        
        /// <summary>
        /// Forwards to the COM object's Capture under DispId 5, matching ITVCurve.
        /// </summary>
        [DispId(5)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Capture();
#pragma warning disable 109
        /// <summary>
        /// The getter half of the AuxVisible pair, sharing DispId 17 with set_AuxVisible.
        /// </summary>
        [DispId(17)]
        [SpecialName()]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int get_AuxVisible(short index);
#pragma warning restore 109
        /// <summary>
        /// The setter half of the pair: the short index comes first and the int value last, as in
        /// ITVCurve.
        /// </summary>
        [DispId(17)]
        [SpecialName()]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void set_AuxVisible(short index, int p1);
#pragma warning disable 109
        /// <summary>
        /// Returns the COM object's IDispatch result as a plain object, so callers must cast it.
        /// </summary>
        [DispId(27)]
        [SpecialName()]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern object get_StateStyle(int idx);
#pragma warning restore 109
        /// <summary>
        /// Passes an IDispatch object under DispId 27, the same id as get_StateStyle.
        /// </summary>
        [DispId(27)]
        [SpecialName()]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void set_StateStyle(int idx, [MarshalAs(UnmanagedType.IDispatch)] object p1);

        /// <summary>
        /// Data, LineStyle and Symbol return IDispatch objects from the COM object and have no
        /// setters.
        /// </summary>
        public virtual extern object Data { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        public virtual extern object LineStyle { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        public virtual extern object Symbol { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        /// <summary>
        /// SymbolStep, Moveable and Enabled are read-write ints, matching the types declared on
        /// ITVCurve.
        /// </summary>
        public virtual extern int SymbolStep { get; set; }
        public virtual extern int Moveable { get; set; }
        public virtual extern int Enabled { get; set; }
    }
    
    /// <summary>
    /// Class TVDataClass
    /// </summary>
    [ComImport()]
    [Guid("BAA541D6-26DF-4327-96AB-19019A0F9201")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class TVDataClass : ITVData, TVData {
        
        /// <summary>
        /// Each member of this class repeats the DispId and signature of ITVData. Calls made
        /// through the class or through the interface therefore reach the same dispatch member.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int AddXData([MarshalAs(UnmanagedType.Struct)] [In] [Out] ref object xValues, int dataCount);
        
        /// <summary>
        /// The two VARIANT arguments are passed by reference, so the component's writes flow back
        /// to the caller's variables.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int AddYData([MarshalAs(UnmanagedType.Struct)] [In] [Out] ref object yValues, [MarshalAs(UnmanagedType.Struct)] [In] [Out] ref object status, int bAddStatus, int dataCount);
        
        /// <summary>
        /// Takes no arguments and returns nothing.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void DeleteData();
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int FindFirstXValue(double xValue, double tolerance);
        
        [DispId(5)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int FindFirstYValue(double yValue, double tolerance);
        
        [DispId(6)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int FindNextXValue(int start, double xValue, double tolerance);
        
        [DispId(7)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int FindNextYValue(int start, double yValue, double tolerance);
        
        /// <summary>
        /// A null passed in any of the four refs goes in as an empty VARIANT; afterwards, the
        /// caller reads whatever value the component left in each.
        /// </summary>
        [DispId(8)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int GetDataRange([MarshalAs(UnmanagedType.Struct)] [In] [Out] ref object pXMin, [MarshalAs(UnmanagedType.Struct)] [In] [Out] ref object pXMax, [MarshalAs(UnmanagedType.Struct)] [In] [Out] ref object pYMin, [MarshalAs(UnmanagedType.Struct)] [In] [Out] ref object pYMax);
        
        [DispId(9)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int GetXDataCount();
        
        [DispId(10)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int GetYDataCount();
        
        /// <summary>
        /// start and dataCount are passed by value, and pXValues by reference.
        /// </summary>
        [DispId(11)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int GetXData(int start, [MarshalAs(UnmanagedType.Struct)] [In] [Out] ref object pXValues, int dataCount);
        
        [DispId(12)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int GetYData(int start, [MarshalAs(UnmanagedType.Struct)] [In] [Out] ref object pYValues, [MarshalAs(UnmanagedType.Struct)] [In] [Out] ref object pStatus, int bGetStatus, int dataCount);
        
        /// <summary>
        /// The file handle crosses as a 32-bit int under the stdole.OLE_HANDLE alias.
        /// </summary>
        [DispId(13)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int LoadXData([ComAliasName("stdole.OLE_HANDLE")] int fileHandle);
        
        [DispId(14)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int LoadYData([ComAliasName("stdole.OLE_HANDLE")] int fileHandle);
        
        [DispId(15)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int ReplaceXData(int start, [MarshalAs(UnmanagedType.Struct)] [In] [Out] ref object xValues, int dataCount);
        
        /// <summary>
        /// The argument order matches ITVData: start, then the two VARIANTs, then two ints.
        /// </summary>
        [DispId(16)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int ReplaceYData(int start, [MarshalAs(UnmanagedType.Struct)] [In] [Out] ref object yValues, [MarshalAs(UnmanagedType.Struct)] [In] [Out] ref object status, int bAddStatus, int dataCount);
        
        /// <summary>
        /// SaveXData and SaveYData use the same 32-bit handle convention as the load methods.
        /// </summary>
        [DispId(17)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int SaveXData([ComAliasName("stdole.OLE_HANDLE")] int fileHandle);
        
        [DispId(18)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int SaveYData([ComAliasName("stdole.OLE_HANDLE")] int fileHandle);
    }
    
    /// <summary>
    /// Class TVPositionClass
    /// </summary>
    [ComImport()]
    [Guid("CFF9F177-EECF-4C5A-933E-B83E68C086B0")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class TVPositionClass : ITVPosition, TVPosition {
        
        /// <summary>
        /// Returns all four values through VARIANT refs, which callers unbox afterwards.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetPosition([MarshalAs(UnmanagedType.Struct)] [In] [Out] ref object group, [MarshalAs(UnmanagedType.Struct)] [In] [Out] ref object col, [MarshalAs(UnmanagedType.Struct)] [In] [Out] ref object row, [MarshalAs(UnmanagedType.Struct)] [In] [Out] ref object size);
        
        /// <summary>
        /// Takes three shorts and a double; ints narrowed to short wrap outside -32768 to 32767, so
        /// (short)40000 becomes -25536.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetPosition(short group, short col, short row, double size);
    }
}
