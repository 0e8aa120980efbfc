#pragma warning disable CS1591

namespace TRENDVIEWERLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// TVRulerClass
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("CC4C8834-541B-42C5-976A-A2CDE23BAE10")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComImport()]
    [ClassInterface(ClassInterfaceType.None)]
    public class TVRulerClass : ITVRuler, TVRuler
    {
        /// <summary>
        /// Both arguments are marshaled as VARIANTs and passed by reference, so the control writes
        /// its results back into them. For example, with object x = null, y = null, after
        /// GetPosition(ref x, ref y) both hold boxed values whose type the control chooses, and
        /// callers should check that type before casting. The int result is returned as is because
        /// of PreserveSig.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern int GetPosition([MarshalAs(UnmanagedType.Struct)] ref object pX, [MarshalAs(UnmanagedType.Struct)] ref object pY);

        /// <summary>
        /// Takes plain ints rather than VARIANTs, so unlike GetPosition there is no boxing.
        /// Pixel-sized integers go straight across.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern int SetPosition(int x, int y);

        /// <summary>
        /// The scale is marshaled through its IDispatch pointer, so any COM object can be passed,
        /// such as one returned by the viewer's get_XScale or get_YScale. The index is a 16-bit
        /// short, so it must fit in -32768..32767.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern double GetScValue([MarshalAs(UnmanagedType.IDispatch)] object scale, short index);

        /// <summary>
        /// Mirrors GetScValue with the same scale-and-index addressing, but the value comes before
        /// the index in the argument list. Swapping them compiles only if the double happens to
        /// convert, so keep the order.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern void SetScValue([MarshalAs(UnmanagedType.IDispatch)] object scale, double value, short index);

        /// <summary>
        /// Same pattern as GetScValue, but keyed by a curve object marshaled as IDispatch, such as
        /// one returned by the viewer's get_Curve.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern double GetCurveValue([MarshalAs(UnmanagedType.IDispatch)] object Curve, short index);

        /// <summary>
        /// Writes a value into the curve at the given index. As in SetScValue, the value parameter
        /// precedes the index.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void SetCurveValue([MarshalAs(UnmanagedType.IDispatch)] object Curve, double value, short index);
    }

    /// <summary>
    /// TVXScaleClass
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("D6871E0A-78C9-444C-ACDF-104199BD5962")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComImport()]
    [ClassInterface(ClassInterfaceType.None)]
    public class TVXScaleClass : ITVXScale, TVXScale
    {
        /// <summary>
        /// Converts a value into a point and returns the coordinates through two by-ref VARIANTs.
        /// Callers pass boxed or null objects and read back whatever the control stores there.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(11)]
        public virtual extern int CalculatePoint(double value, [MarshalAs(UnmanagedType.Struct)] ref object pX, [MarshalAs(UnmanagedType.Struct)] ref object pY);

        /// <summary>
        /// The reverse direction of CalculatePoint: a pixel pair goes in and the result comes back
        /// through the by-ref VARIANT pValue. The int return value is kept raw by PreserveSig.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(12)]
        public virtual extern int CalculateValue(int x, int y, [MarshalAs(UnmanagedType.Struct)] ref object pValue);

        /// <summary>
        /// Hidden from type-library browsers by FHidden but still callable. The BSTR result is
        /// marshaled into a System.String, and the marshaler frees the native string.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(13)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string FormatDataString(double value);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(14)]
        public virtual extern void Capture();

        /// <summary>
        /// Interactive, Visible and Shared are typed int, not bool, so callers supply the integer
        /// the control's type library declares.
        /// </summary>
        [DispId(19)] public virtual extern int Interactive { get; set; }
        [DispId(23)] public virtual extern int Visible { get; set; }
        [DispId(29)] public virtual extern double Res { get; set; }
        /// <summary>
        /// The range is exchanged as an IDispatch object in both directions. Assigning a new object
        /// replaces the reference the control holds rather than copying fields from it.
        /// </summary>
        [DispId(37)] public virtual extern object Range { [return: MarshalAs(UnmanagedType.IDispatch)] get; [param: MarshalAs(UnmanagedType.IDispatch)] set; }
        /// <summary>
        /// Both string accessors of this property are marshaled as BSTR, so a .NET null or empty
        /// string is converted by the standard BSTR marshaler.
        /// </summary>
        public virtual extern string Text { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
        public virtual extern double MainGrid { get; set; }
        public virtual extern string GridTextFormat { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// Shared is typed int like Interactive and Visible.
        /// </summary>
        [DispId(30)] public virtual extern int Shared { get; set; }
        /// <summary>
        /// AuxStart, AuxStep and AuxCount are three independent properties, each with its own
        /// DispId. Setting one does not, by anything in this code, set the others.
        /// </summary>
        [DispId(32)] public virtual extern double AuxStart { get; set; }
        [DispId(33)] public virtual extern double AuxStep { get; set; }
        [DispId(34)] public virtual extern int AuxCount { get; set; }
    }

    /// <summary>
    /// TVYScaleClass
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("331D7794-05BA-4B41-A516-B226CB2686F3")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComImport()]
    [ClassInterface(ClassInterfaceType.None)]
    public class TVYScaleClass : ITVYScale, TVYScale
    {
        /// <summary>
        /// The Y scale repeats the X scale's method DispIds 11 to 14. Its property DispIds differ,
        /// for example Interactive is 18 here and 19 on the X scale, so the two classes must not
        /// share one late-bound call table.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(11)]
        public virtual extern int CalculatePoint(double value, [MarshalAs(UnmanagedType.Struct)] ref object pX, [MarshalAs(UnmanagedType.Struct)] ref object pY);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(12)]
        public virtual extern int CalculateValue(int x, int y, [MarshalAs(UnmanagedType.Struct)] ref object pValue);

        /// <summary>
        /// Identical in shape to the X scale version. Only the parameter name differs, which
        /// matters only to callers that pass named arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(13)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string FormatDataString(double vValue);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(14)]
        public virtual extern void Capture();

        /// <summary>
        /// These DispIds are specific to the Y scale. Visible is 22 and Res is 26, where the X
        /// scale uses 23 and 29.
        /// </summary>
        [DispId(18)] public virtual extern int Interactive { get; set; }
        [DispId(22)] public virtual extern int Visible { get; set; }
        [DispId(26)] public virtual extern double Res { get; set; }
        [DispId(32)] public virtual extern object Range { [return: MarshalAs(UnmanagedType.IDispatch)] get; [param: MarshalAs(UnmanagedType.IDispatch)] set; }
        [DispId(15)] public virtual extern string Text { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
        public virtual extern double MainGrid { get; set; }
        public virtual extern string GridTextFormat { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// A uint rather than an int, so a color with the top bit set keeps its full 32-bit value
        /// without going negative.
        /// </summary>
        [DispId(17)] public virtual extern uint ForeColor { get; set; }
    }

    /// <summary>
    /// TrendViewerClass
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("B02CD648-51F0-48B9-AC06-1586B04AEA5D")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FLicensed | TypeLibTypeFlags.FControl)]
    [ComImport()]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("TRENDVIEWERLib._DTrendViewerEvents\0\0")]
    public class TrendViewerClass : _DTrendViewer, TrendViewer, _DTrendViewerEvents_Event
    {
        /// <summary>
        /// FLicensed on this class means creation needs a valid license from the control. This
        /// hidden method fills the viewer with the given number of generated points.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(35)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        public virtual extern void CreateTestData(int count);

        /// <summary>
        /// C# cannot declare a named indexed property, so the indexed XScale property appears as
        /// get_ and set_ methods. SpecialName, the get_/set_ prefixes and the shared DispId 41 tie
        /// both accessors to the one COM property.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(41)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object get_XScale(short index);

        /// <summary>
        /// The setter half of DispId 41. Index first, then the new scale object, which is marshaled
        /// as IDispatch.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(41)]
        public virtual extern void set_XScale(short index, [MarshalAs(UnmanagedType.IDispatch)] object p1);

        /// <summary>
        /// Indexed YScale getter, paired with set_YScale through DispId 42.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(42)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object get_YScale(short index);

        /// <summary>
        /// Setter for DispId 42. Like set_XScale, it passes a reference to the control, not a copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(42)]
        public virtual extern void set_YScale(short index, [MarshalAs(UnmanagedType.IDispatch)] object p1);

        /// <summary>
        /// Indexed by a margin selector held in a short, so any selector value must fit in 16 bits.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(43)]
        public virtual extern double get_MarginFactor(short margin);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(43)]
        public virtual extern void set_MarginFactor(short margin, double p1);

        /// <summary>
        /// All four outputs are by-ref VARIANTs. Pass four object variables and read the boxed
        /// results after the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(36)]
        public virtual extern void GetTrendWindow([MarshalAs(UnmanagedType.Struct)] ref object left, [MarshalAs(UnmanagedType.Struct)] ref object top, [MarshalAs(UnmanagedType.Struct)] ref object width, [MarshalAs(UnmanagedType.Struct)] ref object height);

        /// <summary>
        /// The device context is passed as an OLE_HANDLE typed int, so a 64-bit handle value must
        /// be narrowed to 32 bits before the call. Rotated is an int flag and LegendStyle a short.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(37)]
        public virtual extern void PrintTrend([ComAliasName("stdole.OLE_HANDLE")] int hDC, int left, int top, int width, int height, int Rotated, short LegendStyle);

        /// <summary>
        /// Returns an OLE_HANDLE typed int, which per the name is the cursor handle now replaced.
        /// Keeping it lets a caller restore the earlier cursor later.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(38)]
        [return: ComAliasName("stdole.OLE_HANDLE")]
        public virtual extern int SetTrendCursor(short CursorIndex, [ComAliasName("stdole.OLE_HANDLE")] int hNewCursor);

        /// <summary>
        /// Coordinates are shorts, so an int must be cast and values outside -32768..32767 wrap.
        /// For example, (short)40000 becomes -25536, which would place the window far off to the
        /// left or top.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(39)]
        public virtual extern bool SetTrendWindow(short left, short top, short width, short height);

        /// <summary>
        /// DispId -552 is the standard ActiveX DISPID_ABOUTBOX, through which containers open the
        /// control's about dialog.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(-552)]
        public virtual extern void AboutBox();

        /// <summary>
        /// A read-only indexed accessor. No set_Curve counterpart is declared, so curves can be
        /// obtained but not replaced through this member.
        /// </summary>
        [SpecialName]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object get_Curve(short index);

        public virtual extern bool AutoScaleGrid { get; set; }

        /// <summary>
        /// Each event matches the same-named method of _DTrendViewerEvents, which
        /// ComSourceInterfaces names as the outgoing interface. Handlers should be attached only
        /// after the control exists. The "Changing" events come in pairs with the "Changed" events
        /// for the same scale.
        /// </summary>
        public virtual extern event _DTrendViewerEvents_XScActualRangeChangingEventHandler XScActualRangeChanging;
        public virtual extern event _DTrendViewerEvents_YScActualRangeChangingEventHandler YScActualRangeChanging;
        public virtual extern event _DTrendViewerEvents_CurveMovedEventHandler CurveMoved;
        public virtual extern event _DTrendViewerEvents_PostDrawCurvesEventHandler PostDrawCurves;
        public virtual extern event _DTrendViewerEvents_PreDrawCurvesEventHandler PreDrawCurves;
        public virtual extern event _DTrendViewerEvents_YScalePosChangedEventHandler YScalePosChanged;
        public virtual extern event _DTrendViewerEvents_YScaleChangedEventHandler YScaleChanged;
        public virtual extern event _DTrendViewerEvents_YScActualRangeChangedEventHandler YScActualRangeChanged;
        public virtual extern event _DTrendViewerEvents_XScalePosChangedEventHandler XScalePosChanged;
        public virtual extern event _DTrendViewerEvents_XScaleChangedEventHandler XScaleChanged;
        public virtual extern event _DTrendViewerEvents_XScActualRangeChangedEventHandler XScActualRangeChanged;
        public virtual extern event _DTrendViewerEvents_RulerPosChangedEventHandler RulerPosChanged;
        public virtual extern event _DTrendViewerEvents_CurveChangedEventHandler CurveChanged;
        public virtual extern event _DTrendViewerEvents_CurveRulerPosChangedEventHandler CurveRulerPosChanged;
        public virtual extern event _DTrendViewerEvents_CurveAuxChangedEventHandler CurveAuxChanged;
        /// <summary>
        /// The mouse and key events map to the stock ActiveX DispIds -600 to -607 in the event
        /// interface, so they fire under the same conventions as other ActiveX controls.
        /// </summary>
        public virtual extern event _DTrendViewerEvents_MouseUpEventHandler MouseUp;
        public virtual extern event _DTrendViewerEvents_MouseMoveEventHandler MouseMove;
        public virtual extern event _DTrendViewerEvents_MouseDownEventHandler MouseDown;
        public virtual extern event _DTrendViewerEvents_KeyUpEventHandler KeyUp;
        public virtual extern event _DTrendViewerEvents_KeyPressEventHandler KeyPress;
        public virtual extern event _DTrendViewerEvents_KeyDownEventHandler KeyDown;
        public virtual extern event _DTrendViewerEvents_DblClickEventHandler DblClick;
        public virtual extern event _DTrendViewerEvents_ClickEventHandler Click;
    }

    /// <summary>
    /// Interface _DTrendViewer
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("470F49E6-B16F-4312-8983-88EA5011E092")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    [ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DTrendViewer
    {
        /// <summary>
        /// FHidden hides this method from browsers, but it remains reachable through IDispatch
        /// under DispId 35.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(35)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        void CreateTestData(int count);

        /// <summary>
        /// With InterfaceIsIDispatch, every call on this interface becomes an IDispatch::Invoke
        /// using the DispId, not a vtable call. The DispIds here must therefore match the control's
        /// type library exactly.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(41)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object get_XScale(short index);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(41)]
        void set_XScale(short index, [MarshalAs(UnmanagedType.IDispatch)] object p1);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(42)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object get_YScale(short index);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(42)]
        void set_YScale(short index, [MarshalAs(UnmanagedType.IDispatch)] object p1);

        /// <summary>
        /// Indexed MarginFactor getter. The margin short picks which margin's factor is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(43)]
        double get_MarginFactor(short margin);

        /// <summary>
        /// Indexed setter sharing DispId 43 with the getter. The margin comes first, then the new
        /// factor.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(43)]
        void set_MarginFactor(short margin, double p1);

        /// <summary>
        /// Like the class method, the four by-ref VARIANTs carry the window rectangle back to the
        /// caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(36)]
        void GetTrendWindow([MarshalAs(UnmanagedType.Struct)] ref object left, [MarshalAs(UnmanagedType.Struct)] ref object top, [MarshalAs(UnmanagedType.Struct)] ref object width, [MarshalAs(UnmanagedType.Struct)] ref object height);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(37)]
        void PrintTrend([ComAliasName("stdole.OLE_HANDLE")] int hDC, int left, int top, int width, int height, int Rotated, short LegendStyle);

        /// <summary>
        /// Swaps the cursor at CursorIndex for hNewCursor and returns a handle, both as OLE_HANDLE
        /// ints.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(38)]
        [return: ComAliasName("stdole.OLE_HANDLE")]
        int SetTrendCursor(short CursorIndex, [ComAliasName("stdole.OLE_HANDLE")] int hNewCursor);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(39)]
        bool SetTrendWindow(short left, short top, short width, short height);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(-552)]
        void AboutBox();

        // Used by DRASATOR.LevelControlLib (through the AxTrendViewer wrapper); DispIds not at hand.
        [SpecialName]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object get_Curve(short index);

        /// <summary>
        /// A boolean property, unlike the int-typed flags on the scales. The marshaler converts
        /// between VARIANT_BOOL and bool.
        /// </summary>
        bool AutoScaleGrid { get; set; }
    }

    /// <summary>
    /// Interface _DTrendViewerEvents
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("089B9FFF-D1E3-407C-8E22-EB79A6913F9F")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DTrendViewerEvents
    {
        /// <summary>
        /// The event source interface is dispatch-only. The control raises events by calling Invoke
        /// with these DispIds, and negative ones are the standard stock event identifiers.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(-600)]
        void Click();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(-601)]
        void DblClick();

        /// <summary>
        /// KeyCode is passed by reference, so a handler's change is written back to the control.
        /// What the control then does with it is up to the control. Shift is passed by value.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(-602)]
        void KeyDown(ref short KeyCode, short Shift);

        /// <summary>
        /// Also by reference, so a handler can replace the character code before the control sees
        /// it again.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(-603)]
        void KeyPress(ref short KeyAscii);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(-604)]
        void KeyUp(ref short KeyCode, short Shift);

        /// <summary>
        /// Button and Shift are shorts, and x and y are pixel coordinates marked with the
        /// OLE_XPOS_PIXELS and OLE_YPOS_PIXELS aliases.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(-605)]
        void MouseDown(short Button, short Shift, [ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, [ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(-606)]
        void MouseMove(short Button, short Shift, [ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, [ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(-607)]
        void MouseUp(short Button, short Shift, [ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, [ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(1)]
        void CurveAuxChanged([MarshalAs(UnmanagedType.IDispatch)] object Curve);

        /// <summary>
        /// Carries both the ruler and the affected curve as IDispatch objects. These can be passed
        /// straight into TVRulerClass.GetCurveValue or SetCurveValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(2)]
        void CurveRulerPosChanged([MarshalAs(UnmanagedType.IDispatch)] object pRuler, [MarshalAs(UnmanagedType.IDispatch)] object pCurve);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(3)]
        void CurveChanged([MarshalAs(UnmanagedType.IDispatch)] object pCurve);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(4)]
        void RulerPosChanged([MarshalAs(UnmanagedType.IDispatch)] object pRuler);

        /// <summary>
        /// The old minimum and maximum arrive as VARIANTs by value. The new range can be read from
        /// the scale object passed in, so a handler can compare the two.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(5)]
        void XScActualRangeChanged([MarshalAs(UnmanagedType.IDispatch)] object pXScale, [MarshalAs(UnmanagedType.Struct)] object oldMin, [MarshalAs(UnmanagedType.Struct)] object oldMax);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(6)]
        void XScaleChanged([MarshalAs(UnmanagedType.IDispatch)] object pXScale);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(7)]
        void XScalePosChanged([MarshalAs(UnmanagedType.IDispatch)] object pXScale);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(8)]
        void YScActualRangeChanged([MarshalAs(UnmanagedType.IDispatch)] object pYScale, [MarshalAs(UnmanagedType.Struct)] object oldMin, [MarshalAs(UnmanagedType.Struct)] object oldMax);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(9)]
        void YScaleChanged([MarshalAs(UnmanagedType.IDispatch)] object pYScale);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(10)]
        void YScalePosChanged([MarshalAs(UnmanagedType.IDispatch)] object pYScale);

        /// <summary>
        /// PreDrawCurves and PostDrawCurves pass a device context plus a rectangle. This lets a
        /// handler draw beneath or over the curves within that area during the control's paint.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(11)]
        void PreDrawCurves([ComAliasName("stdole.OLE_HANDLE")] int hDC, int left, int top, int width, int height);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(12)]
        void PostDrawCurves([ComAliasName("stdole.OLE_HANDLE")] int hDC, int left, int top, int width, int height);

        /// <summary>
        /// Gives the moved curve with old and actual X and Y positions as by-value VARIANTs.
        /// Assigning to these parameters does not reach the control.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(13)]
        void CurveMoved([MarshalAs(UnmanagedType.IDispatch)] object pCurve, [MarshalAs(UnmanagedType.Struct)] object oldX, [MarshalAs(UnmanagedType.Struct)] object oldY, [MarshalAs(UnmanagedType.Struct)] object actualX, [MarshalAs(UnmanagedType.Struct)] object actualY);

        /// <summary>
        /// Fires with DispId 14, before the matching YScActualRangeChanged with DispId 8. Its
        /// arguments are by value, so a handler cannot alter the pending range through them.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(14)]
        void YScActualRangeChanging([MarshalAs(UnmanagedType.IDispatch)] object pYScale, [MarshalAs(UnmanagedType.Struct)] object oldMin, [MarshalAs(UnmanagedType.Struct)] object oldMax);

        /// <summary>
        /// The X-axis counterpart of YScActualRangeChanging, with the same argument layout as
        /// XScActualRangeChanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(15)]
        void XScActualRangeChanging([MarshalAs(UnmanagedType.IDispatch)] object pXScale, [MarshalAs(UnmanagedType.Struct)] object oldMin, [MarshalAs(UnmanagedType.Struct)] object oldMax);
    }

    /// <summary>
    /// Delegate for the Click event
    /// </summary>
    [ComVisible(false)]
    public delegate void _DTrendViewerEvents_ClickEventHandler();

    /// <summary>
    /// Delegate for the CurveAuxChanged event
    /// </summary>
    [ComVisible(false)]
    public delegate void _DTrendViewerEvents_CurveAuxChangedEventHandler([MarshalAs(UnmanagedType.IDispatch)] object Curve);
}
