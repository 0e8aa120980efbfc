/*
 * Declares managed views of six dispatch-only COM interfaces of the TRENDVIEWERLib component:
 * curve, data, position, ruler, X scale and Y scale. Each call is late-bound through
 * IDispatch::Invoke, and where a member carries a DispId, that number rather than its place in the
 * interface picks the member on the component side. Objects pass between the interfaces as untyped
 * IDispatch references: a curve hands out Data, LineStyle and Symbol objects, a scale hands out
 * Range, and the ruler methods take a scale or curve object back in. Values the component writes
 * back travel as VARIANTs in ref object parameters.
 */
namespace TRENDVIEWERLib {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// Interface ITVCurve
    /// </summary>
    [ComImport()]
    [Guid("4C44D22B-CFE7-45B1-9655-217702C91918")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ITVCurve {
        
        /// <summary>
        /// Takes no arguments and returns nothing. The scales have their own Capture under DispId
        /// 14, which does not collide with this one because DispIds are scoped to each interface.
        /// </summary>
        [DispId(5)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Capture();
        
#pragma warning disable 109
        /// <summary>
        /// get_AuxVisible and set_AuxVisible form one indexed property: both share DispId 17, and
        /// the get_/set_ prefixes with SpecialName mark them as its accessor pair. C# cannot
        /// declare a named property with an index, so the pair appears as two methods.
        /// </summary>
        [DispId(17)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [SpecialName()]
        int get_AuxVisible(short index);
#pragma warning restore 109
        
        /// <summary>
        /// The index comes first and the new value p1 last. The index is a short, so it covers
        /// -32768 to 32767, and an int cast to it wraps: (short)40000 becomes -25536.
        /// </summary>
        [DispId(17)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [SpecialName()]
        void set_AuxVisible(short index, int p1);
        
#pragma warning disable 109
        /// <summary>
        /// Returns an IDispatch object for an int index, under the same DispId 27 as
        /// set_StateStyle. Callers receive it as a plain object and must cast it to whatever
        /// interface they need.
        /// </summary>
        [DispId(27)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [SpecialName()]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object get_StateStyle(int idx);
#pragma warning restore 109
        
        /// <summary>
        /// Hands an IDispatch object to the component at the given index. Any object reaching it
        /// must be exposable through IDispatch.
        /// </summary>
        [DispId(27)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [SpecialName()]
        void set_StateStyle(int idx, [MarshalAs(UnmanagedType.IDispatch)] object p1);

        // Members below are the ones DRASATOR.LevelControlLib uses; their DispIds are not at hand, so they carry none.
        object Data { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        /// <summary>
        /// Read-only. It returns an IDispatch object that callers cast or late-bind against, as
        /// with Data and Symbol.
        /// </summary>
        object LineStyle { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        object Symbol { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        /// <summary>
        /// A plain 32-bit int that can be read and written.
        /// </summary>
        int SymbolStep { get; set; }
        int Moveable { get; set; }
        /// <summary>
        /// Moveable and Enabled are ints, not bools, so callers read and write numeric values.
        /// </summary>
        int Enabled { get; set; }
    }
    
    /// <summary>
    /// Interface ITVData
    /// </summary>
    [ComImport()]
    [Guid("EA3E4BA0-9F74-41DA-A52D-BC3B480BAB18")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ITVData {
        
        /// <summary>
        /// The values travel as one VARIANT passed by reference, with the count passed separately.
        /// Because the VARIANT is ref, the component may replace it, and the caller sees any such
        /// change in xValues after the call. The int result comes back unchanged from the
        /// component.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int AddXData([MarshalAs(UnmanagedType.Struct)] [In, Out] ref object xValues, int dataCount);
        
        /// <summary>
        /// yValues and status are two separate VARIANTs passed by reference, followed by two plain
        /// ints.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int AddYData([MarshalAs(UnmanagedType.Struct)] [In, Out] ref object yValues, [MarshalAs(UnmanagedType.Struct)] [In, Out] ref object status, int bAddStatus, int dataCount);
        
        /// <summary>
        /// Takes no arguments and returns nothing.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DeleteData();
        
        /// <summary>
        /// A double value and a double tolerance go in, and an int comes back.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int FindFirstXValue(double xValue, double tolerance);
        
        [DispId(5)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int FindFirstYValue(double yValue, double tolerance);
        
        /// <summary>
        /// Same as FindFirstXValue, but it adds an int start before the value and tolerance.
        /// </summary>
        [DispId(6)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int FindNextXValue(int start, double xValue, double tolerance);
        
        [DispId(7)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int FindNextYValue(int start, double yValue, double tolerance);
        
        /// <summary>
        /// Four VARIANTs passed by reference, each of which the component can write. A null object
        /// goes in as an empty VARIANT, so callers may pass null locals and read the four values
        /// back after the call.
        /// </summary>
        [DispId(8)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int GetDataRange([MarshalAs(UnmanagedType.Struct)] [In, Out] ref object pXMin, [MarshalAs(UnmanagedType.Struct)] [In, Out] ref object pXMax, [MarshalAs(UnmanagedType.Struct)] [In, Out] ref object pYMin, [MarshalAs(UnmanagedType.Struct)] [In, Out] ref object pYMax);
        
        /// <summary>
        /// Takes no arguments and returns an int.
        /// </summary>
        [DispId(9)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int GetXDataCount();
        
        [DispId(10)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int GetYDataCount();
        
        /// <summary>
        /// start and dataCount are plain ints. Whatever the component places in pXValues is visible
        /// in the caller's variable after the call.
        /// </summary>
        [DispId(11)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int GetXData(int start, [MarshalAs(UnmanagedType.Struct)] [In, Out] ref object pXValues, int dataCount);
        
        [DispId(12)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int GetYData(int start, [MarshalAs(UnmanagedType.Struct)] [In, Out] ref object pYValues, [MarshalAs(UnmanagedType.Struct)] [In, Out] ref object pStatus, int bGetStatus, int dataCount);
        
        /// <summary>
        /// The handle is aliased to stdole.OLE_HANDLE but marshalled as a 32-bit int, so any handle
        /// passed here must fit in 32 bits.
        /// </summary>
        [DispId(13)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int LoadXData([ComAliasName("stdole.OLE_HANDLE")] int fileHandle);
        
        [DispId(14)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int LoadYData([ComAliasName("stdole.OLE_HANDLE")] int fileHandle);
        
        /// <summary>
        /// Like AddXData, but with an int start placed before the values.
        /// </summary>
        [DispId(15)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int ReplaceXData(int start, [MarshalAs(UnmanagedType.Struct)] [In, Out] ref object xValues, int dataCount);
        
        [DispId(16)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int ReplaceYData(int start, [MarshalAs(UnmanagedType.Struct)] [In, Out] ref object yValues, [MarshalAs(UnmanagedType.Struct)] [In, Out] ref object status, int bAddStatus, int dataCount);
        
        /// <summary>
        /// Takes the same 32-bit OLE_HANDLE int as LoadXData.
        /// </summary>
        [DispId(17)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int SaveXData([ComAliasName("stdole.OLE_HANDLE")] int fileHandle);
        
        [DispId(18)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int SaveYData([ComAliasName("stdole.OLE_HANDLE")] int fileHandle);
    }
    
    /// <summary>
    /// Interface ITVPosition
    /// </summary>
    [ComImport()]
    [Guid("74D7D22E-A22F-4D1B-B5CE-2956A0CA7045")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ITVPosition {
        
        /// <summary>
        /// All four outputs come back as VARIANTs by reference. Callers pass objects in and unbox
        /// the four values afterwards, including the double-typed size.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetPosition([MarshalAs(UnmanagedType.Struct)] [In, Out] ref object group, [MarshalAs(UnmanagedType.Struct)] [In, Out] ref object col, [MarshalAs(UnmanagedType.Struct)] [In, Out] ref object row, [MarshalAs(UnmanagedType.Struct)] [In, Out] ref object size);
        
        /// <summary>
        /// The inputs are shorts and a double, although GetPosition hands them back as VARIANTs.
        /// Narrowing an int to short before calling wraps values outside -32768 to 32767.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetPosition(short group, short col, short row, double size);
    }
    
    /// <summary>
    /// Interface ITVRuler
    /// </summary>
    [ComImport()]
    [Guid("F2C6A16F-AD40-4627-B7A8-1EB3197BC3A7")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ITVRuler {
        
        /// <summary>
        /// Writes pX and pY as VARIANTs by reference and returns an int. SetPosition takes the
        /// coordinates as two plain ints instead.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int GetPosition([MarshalAs(UnmanagedType.Struct)] [In, Out] ref object pX, [MarshalAs(UnmanagedType.Struct)] [In, Out] ref object pY);
        
        [DispId(2)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int SetPosition(int x, int y);
        
        /// <summary>
        /// Takes a scale object as IDispatch together with a short index, and returns a double.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double GetScValue([MarshalAs(UnmanagedType.IDispatch)] object scale, short index);
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetScValue([MarshalAs(UnmanagedType.IDispatch)] object scale, double value, short index);
        
        /// <summary>
        /// Same pattern as GetScValue, but the first argument is a curve object.
        /// </summary>
        [DispId(5)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double GetCurveValue([MarshalAs(UnmanagedType.IDispatch)] object Curve, short index);
        
        /// <summary>
        /// Passes the curve object, a double value and a short index, and returns nothing.
        /// </summary>
        [DispId(6)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetCurveValue([MarshalAs(UnmanagedType.IDispatch)] object Curve, double value, short index);
    }
    
    /// <summary>
    /// Interface ITVXScale
    /// </summary>
    [ComImport()]
    [Guid("E05401BA-8FF1-4EF7-886A-DEC40BB5E7A1")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ITVXScale {
        
        /// <summary>
        /// A double goes in and two VARIANT outputs, pX and pY, come back. CalculateValue has the
        /// opposite shape: two ints go in and one VARIANT comes out.
        /// </summary>
        [DispId(11)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int CalculatePoint(double value, [MarshalAs(UnmanagedType.Struct)] [In, Out] ref object pX, [MarshalAs(UnmanagedType.Struct)] [In, Out] ref object pY);
        
        [DispId(12)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int CalculateValue(int x, int y, [MarshalAs(UnmanagedType.Struct)] [In, Out] ref object pValue);
        
        /// <summary>
        /// FHidden hides this member from type-library browsers but still leaves it callable. The
        /// string is marshalled as a BSTR.
        /// </summary>
        [DispId(13)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string FormatDataString(double value);
        
        [DispId(14)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Capture();

        // Properties from DRASATOR.DeviceControlsLib's embedded copy (src/TRENDVIEWERLib/ITVXScale.cs), with their DispIds.
        [DispId(19)] int Interactive { get; set; }
        /// <summary>
        /// Visible and Interactive are ints, not bools, and each has its own DispId.
        /// </summary>
        [DispId(23)] int Visible { get; set; }
        [DispId(29)] double Res { get; set; }
        [DispId(30)] int Shared { get; set; }
        /// <summary>
        /// AuxStart and AuxStep are doubles while AuxCount is an int, each readable and writable
        /// under its own DispId.
        /// </summary>
        [DispId(32)] double AuxStart { get; set; }
        [DispId(33)] double AuxStep { get; set; }
        [DispId(34)] int AuxCount { get; set; }
        /// <summary>
        /// Gets and sets an IDispatch object, so a value assigned here must be a COM-visible
        /// object.
        /// </summary>
        [DispId(37)] object Range { [return: MarshalAs(UnmanagedType.IDispatch)] get; [param: MarshalAs(UnmanagedType.IDispatch)] set; }
        // Used by DRASATOR.LevelControlLib; DispIds not at hand.
        string Text { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
        double MainGrid { get; set; }
        string GridTextFormat { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
    }
    
    /// <summary>
    /// Interface ITVYScale
    /// </summary>
    [ComImport()]
    [Guid("B1ED5073-E393-4E7B-8139-93853970D4BF")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ITVYScale {
        
        /// <summary>
        /// This has the same shape and DispId 11 as ITVXScale.CalculatePoint. The two interfaces
        /// are unrelated types, however, so one cannot stand in for the other.
        /// </summary>
        [DispId(11)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int CalculatePoint(double value, [MarshalAs(UnmanagedType.Struct)] [In, Out] ref object pX, [MarshalAs(UnmanagedType.Struct)] [In, Out] ref object pY);
        
        [DispId(12)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int CalculateValue(int x, int y, [MarshalAs(UnmanagedType.Struct)] [In, Out] ref object pValue);
        
        /// <summary>
        /// Hidden from browsers like its X-scale counterpart, and it returns a BSTR.
        /// </summary>
        [DispId(13)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string FormatDataString(double vValue);
        
        [DispId(14)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Capture();

        // Properties from DRASATOR.DeviceControlsLib's embedded copy (src/TRENDVIEWERLib/ITVYScale.cs), with their DispIds.
        [DispId(15)] string Text { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// An unsigned 32-bit value, so colours at or above 0x80000000 fit without sign wrap.
        /// </summary>
        [DispId(17)] uint ForeColor { get; set; }
        /// <summary>
        /// The DispIds here differ from ITVXScale's: Interactive is 18 here but 19 there, and
        /// Visible is 22 here but 23 there. Values therefore cannot be reused across the two scale
        /// types.
        /// </summary>
        [DispId(18)] int Interactive { get; set; }
        [DispId(22)] int Visible { get; set; }
        [DispId(26)] double Res { get; set; }
        /// <summary>
        /// Gets and sets an IDispatch object under DispId 32, which is 37 on the X scale.
        /// </summary>
        [DispId(32)] object Range { [return: MarshalAs(UnmanagedType.IDispatch)] get; [param: MarshalAs(UnmanagedType.IDispatch)] set; }
        // Used by DRASATOR.LevelControlLib; DispIds not at hand.
        double MainGrid { get; set; }
        string GridTextFormat { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
    }
}
