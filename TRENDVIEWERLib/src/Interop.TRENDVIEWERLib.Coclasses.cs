/*
 * Declares the managed view of a COM trend chart control. It gives interfaces carrying the COM
 * identifiers of the viewer and of its curve, data, position, ruler and scale objects, plain
 * interfaces for the range, line style and symbol objects, and the event interface with its
 * handler delegates. The viewer's interface joins its dispatch interface with the event interface,
 * so one reference both calls the control and subscribes to its events. Everything here is a
 * declaration, and the COM objects behind these types supply the behaviour.
 */
namespace TRENDVIEWERLib
{
    using System.Runtime.InteropServices;

    // Coclass interfaces: each carries the IID of its default interface.
    [ComImport, Guid("470F49E6-B16F-4312-8983-88EA5011E092")]
    public interface TrendViewer : _DTrendViewer, _DTrendViewerEvents_Event { }

    /// <summary>
    /// Each of these adds no members of its own: it takes them from its I-prefixed interface and
    /// only attaches the GUID, so code can name the object type while calling that interface.
    /// </summary>
    [ComImport, Guid("4C44D22B-CFE7-45B1-9655-217702C91918")]
    public interface TVCurve : ITVCurve { }

    [ComImport, Guid("EA3E4BA0-9F74-41DA-A52D-BC3B480BAB18")]
    public interface TVData : ITVData { }

    [ComImport, Guid("74D7D22E-A22F-4D1B-B5CE-2956A0CA7045")]
    public interface TVPosition : ITVPosition { }

    [ComImport, Guid("F2C6A16F-AD40-4627-B7A8-1EB3197BC3A7")]
    public interface TVRuler : ITVRuler { }

    [ComImport, Guid("E05401BA-8FF1-4EF7-886A-DEC40BB5E7A1")]
    public interface TVXScale : ITVXScale { }

    [ComImport, Guid("B1ED5073-E393-4E7B-8139-93853970D4BF")]
    public interface TVYScale : ITVYScale { }

    // The range, line style and symbol objects as DRASATOR.LevelControlLib uses them; their type library ids are not at hand.
    public interface TVRange
    {
        /// <summary>
        /// These three lack ComImport and a Guid, so the runtime treats them as ordinary managed
        /// interfaces rather than as COM interface declarations.
        /// </summary>
        double Min { get; set; }
        double Max { get; set; }
        double ActualMin { get; set; }
        double ActualMax { get; set; }
    }

    public interface TVLineStyle
    {
        /// <summary>OLE colour</summary>
        uint Color { get; set; }
        short width { get; set; }
    }

    public interface TVSymbol
    {
        int value { get; set; }
    }

    /// <summary>
    /// The control's events as .NET events, one per member of _DTrendViewerEvents.
    /// </summary>
    [ComVisible(false)]
    public interface _DTrendViewerEvents_Event
    {
        /// <summary>
        /// Each event pairs with the delegate type named after it, and the delegate fixes the
        /// parameters its handlers receive.
        /// </summary>
        event _DTrendViewerEvents_ClickEventHandler Click;
        event _DTrendViewerEvents_DblClickEventHandler DblClick;
        event _DTrendViewerEvents_KeyDownEventHandler KeyDown;
        event _DTrendViewerEvents_KeyPressEventHandler KeyPress;
        event _DTrendViewerEvents_KeyUpEventHandler KeyUp;
        event _DTrendViewerEvents_MouseDownEventHandler MouseDown;
        event _DTrendViewerEvents_MouseMoveEventHandler MouseMove;
        event _DTrendViewerEvents_MouseUpEventHandler MouseUp;
        event _DTrendViewerEvents_CurveAuxChangedEventHandler CurveAuxChanged;
        event _DTrendViewerEvents_CurveRulerPosChangedEventHandler CurveRulerPosChanged;
        event _DTrendViewerEvents_CurveChangedEventHandler CurveChanged;
        event _DTrendViewerEvents_RulerPosChangedEventHandler RulerPosChanged;
        event _DTrendViewerEvents_XScActualRangeChangedEventHandler XScActualRangeChanged;
        event _DTrendViewerEvents_XScaleChangedEventHandler XScaleChanged;
        event _DTrendViewerEvents_XScalePosChangedEventHandler XScalePosChanged;
        event _DTrendViewerEvents_YScActualRangeChangedEventHandler YScActualRangeChanged;
        event _DTrendViewerEvents_YScaleChangedEventHandler YScaleChanged;
        event _DTrendViewerEvents_YScalePosChangedEventHandler YScalePosChanged;
        event _DTrendViewerEvents_PreDrawCurvesEventHandler PreDrawCurves;
        event _DTrendViewerEvents_PostDrawCurvesEventHandler PostDrawCurves;
        event _DTrendViewerEvents_CurveMovedEventHandler CurveMoved;
        event _DTrendViewerEvents_YScActualRangeChangingEventHandler YScActualRangeChanging;
        event _DTrendViewerEvents_XScActualRangeChangingEventHandler XScActualRangeChanging;
    }

    /// <summary>
    /// ComVisible(false) keeps these delegates out of what the assembly exposes to COM, so they
    /// serve only .NET subscribers.
    /// </summary>
    [ComVisible(false)] public delegate void _DTrendViewerEvents_DblClickEventHandler();
    /// <summary>
    /// KeyCode and KeyAscii are passed by ref, so a handler can overwrite the value handed back to
    /// the control, while Shift comes in by value.
    /// </summary>
    [ComVisible(false)] public delegate void _DTrendViewerEvents_KeyDownEventHandler(ref short KeyCode, short Shift);
    [ComVisible(false)] public delegate void _DTrendViewerEvents_KeyPressEventHandler(ref short KeyAscii);
    [ComVisible(false)] public delegate void _DTrendViewerEvents_KeyUpEventHandler(ref short KeyCode, short Shift);
    /// <summary>
    /// The mouse events share one signature: the button and shift state as shorts and the pointer
    /// position as int x and y.
    /// </summary>
    [ComVisible(false)] public delegate void _DTrendViewerEvents_MouseDownEventHandler(short Button, short Shift, int x, int y);
    [ComVisible(false)] public delegate void _DTrendViewerEvents_MouseMoveEventHandler(short Button, short Shift, int x, int y);
    [ComVisible(false)] public delegate void _DTrendViewerEvents_MouseUpEventHandler(short Button, short Shift, int x, int y);
    /// <summary>
    /// Curve, ruler and scale objects arrive as IDispatch pointers typed object, and a handler
    /// casts them, for instance to TVCurve or ITVRuler, to use them.
    /// </summary>
    [ComVisible(false)] public delegate void _DTrendViewerEvents_CurveRulerPosChangedEventHandler([MarshalAs(UnmanagedType.IDispatch)] object pRuler, [MarshalAs(UnmanagedType.IDispatch)] object pCurve);
    [ComVisible(false)] public delegate void _DTrendViewerEvents_CurveChangedEventHandler([MarshalAs(UnmanagedType.IDispatch)] object pCurve);
    [ComVisible(false)] public delegate void _DTrendViewerEvents_RulerPosChangedEventHandler([MarshalAs(UnmanagedType.IDispatch)] object pRuler);
    [ComVisible(false)] public delegate void _DTrendViewerEvents_XScActualRangeChangedEventHandler([MarshalAs(UnmanagedType.IDispatch)] object pXScale, object oldMin, object oldMax);
    [ComVisible(false)] public delegate void _DTrendViewerEvents_XScaleChangedEventHandler([MarshalAs(UnmanagedType.IDispatch)] object pXScale);
    [ComVisible(false)] public delegate void _DTrendViewerEvents_XScalePosChangedEventHandler([MarshalAs(UnmanagedType.IDispatch)] object pXScale);
    [ComVisible(false)] public delegate void _DTrendViewerEvents_YScActualRangeChangedEventHandler([MarshalAs(UnmanagedType.IDispatch)] object pYScale, object oldMin, object oldMax);
    [ComVisible(false)] public delegate void _DTrendViewerEvents_YScaleChangedEventHandler([MarshalAs(UnmanagedType.IDispatch)] object pYScale);
    [ComVisible(false)] public delegate void _DTrendViewerEvents_YScalePosChangedEventHandler([MarshalAs(UnmanagedType.IDispatch)] object pYScale);
    /// <summary>
    /// The device context arrives as a plain int, with a rectangle given as left, top, width and
    /// height.
    /// </summary>
    [ComVisible(false)] public delegate void _DTrendViewerEvents_PreDrawCurvesEventHandler(int hDC, int left, int top, int width, int height);
    [ComVisible(false)] public delegate void _DTrendViewerEvents_PostDrawCurvesEventHandler(int hDC, int left, int top, int width, int height);
    /// <summary>
    /// CurveMoved gives the curve plus its old and new X and Y positions, all as untyped objects.
    /// </summary>
    [ComVisible(false)] public delegate void _DTrendViewerEvents_CurveMovedEventHandler([MarshalAs(UnmanagedType.IDispatch)] object pCurve, object oldX, object oldY, object actualX, object actualY);
    /// <summary>
    /// The Changing variants have the same parameters as their Changed counterparts.
    /// </summary>
    [ComVisible(false)] public delegate void _DTrendViewerEvents_YScActualRangeChangingEventHandler([MarshalAs(UnmanagedType.IDispatch)] object pYScale, object oldMin, object oldMax);
    [ComVisible(false)] public delegate void _DTrendViewerEvents_XScActualRangeChangingEventHandler([MarshalAs(UnmanagedType.IDispatch)] object pXScale, object oldMin, object oldMax);
}
