/*
 * Puts a TrendViewer control inside a WinForms Control that a form can place and size like any
 * other. The constructor builds the inner control, docks it to fill the wrapper, keeps it in ocx
 * and subscribes 23 of its events to a multicaster created with a reference back to this wrapper.
 * AutoScaleGrid and the indexed getters read and write straight through ocx and keep no state of
 * their own. Each event is re-exposed as a public event with an internal Raise method. Each event
 * other than Click and DblClick is paired with its own delegate and a field-only argument class
 * declared after the wrapper.
 */
namespace AxTRENDVIEWERLib {
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Host wrapper of the TrendViewer control. An ActiveX control can't be hosted here, so the
    /// wrapper holds the WinForms stand-in (stubs/TrendViewer) as its only child, filling it, and
    /// passes calls and events through as AxHost would.
    /// </summary>
    public class AxTrendViewer : Control, ISupportInitialize {

        /// <summary>
        /// The hosted control, seen through its interface type. It is assigned once in the
        /// constructor and not reassigned anywhere in this class, so every member that reads it
        /// finds it set.
        /// </summary>
        private TRENDVIEWERLib.TrendViewer ocx;

        /// <summary>
        /// Created with a reference to this wrapper and kept for the wrapper's lifetime; each event
        /// subscription in the constructor binds one of its handlers.
        /// </summary>
        private AxTrendViewerEventMulticaster eventMulticaster;

        /// <summary>
        /// The steps run in a fixed order: the child is added and stored in ocx first, the
        /// multicaster is created next, and only then are the events wired. Each subscription needs
        /// ocx to reach the events interface and a non-null multicaster to bind its handler to.
        /// </summary>
        public AxTrendViewer() {
            var control = new TrendViewer.TrendViewerControl();
            // Fill docking makes the child follow the wrapper's size, so resizing the wrapper on a
            // form resizes the trend display with it.
            control.Dock = DockStyle.Fill;
            // Adding it to Controls makes it a child of the wrapper, so it is shown and receives
            // input inside the wrapper's area.
            Controls.Add(control);
            ocx = control;
            eventMulticaster = new AxTrendViewerEventMulticaster(this);
            // An implicit conversion to the events interface: the same object, typed so that the
            // event members below are looked up on that interface.
            TRENDVIEWERLib._DTrendViewerEvents_Event events = ocx;
            // This list and the public events below match one to one, so adding an event means
            // adding a subscription here, a public event and a Raise method.
            events.Click += eventMulticaster.Click;
            events.DblClick += eventMulticaster.DblClick;
            events.XScActualRangeChanging += eventMulticaster.XScActualRangeChanging;
            events.YScActualRangeChanging += eventMulticaster.YScActualRangeChanging;
            events.CurveMoved += eventMulticaster.CurveMoved;
            events.PostDrawCurves += eventMulticaster.PostDrawCurves;
            events.PreDrawCurves += eventMulticaster.PreDrawCurves;
            events.YScalePosChanged += eventMulticaster.YScalePosChanged;
            events.YScaleChanged += eventMulticaster.YScaleChanged;
            events.YScActualRangeChanged += eventMulticaster.YScActualRangeChanged;
            events.XScalePosChanged += eventMulticaster.XScalePosChanged;
            events.XScaleChanged += eventMulticaster.XScaleChanged;
            events.XScActualRangeChanged += eventMulticaster.XScActualRangeChanged;
            events.RulerPosChanged += eventMulticaster.RulerPosChanged;
            events.CurveChanged += eventMulticaster.CurveChanged;
            events.CurveRulerPosChanged += eventMulticaster.CurveRulerPosChanged;
            events.CurveAuxChanged += eventMulticaster.CurveAuxChanged;
            // Because events is typed as the events interface, these bind that interface's own
            // mouse and key events, not the Control events of the same names that the child also
            // inherits.
            events.MouseUp += eventMulticaster.MouseUp;
            events.MouseMove += eventMulticaster.MouseMove;
            events.MouseDown += eventMulticaster.MouseDown;
            events.KeyUp += eventMulticaster.KeyUp;
            events.KeyPress += eventMulticaster.KeyPress;
            events.KeyDown += eventMulticaster.KeyDown;
        }

        /// <summary>The persisted state from the designer; the stand-in has no persisted properties to read from it.</summary>
        public AxHost.State OcxState { get; set; }

        /// <summary>
        /// Pure pass-through: the getter returns whatever the hosted control reports and the setter
        /// hands the value on, so the wrapper never caches it.
        /// </summary>
        public bool AutoScaleGrid {
            get { return ocx.AutoScaleGrid; }
            set { ocx.AutoScaleGrid = value; }
        }

        /// <summary>
        /// The index goes to the hosted control unchanged, so the valid range and what happens for
        /// an index outside it are whatever that control defines; the result comes back typed as
        /// object.
        /// </summary>
        public object get_Curve(short index) { return ocx.get_Curve(index); }

        /// <summary>
        /// Same pass-through as get_Curve, for the X scales.
        /// </summary>
        public object get_XScale(short index) { return ocx.get_XScale(index); }

        /// <summary>
        /// Same pass-through as get_Curve, for the Y scales.
        /// </summary>
        public object get_YScale(short index) { return ocx.get_YScale(index); }

        /// <summary>
        /// Designer-generated code brackets property setup between BeginInit and EndInit.
        /// AutoScaleGrid writes straight through and OcxState is only stored, so there is nothing
        /// to defer and both methods are empty.
        /// </summary>
        void ISupportInitialize.BeginInit() { }

        void ISupportInitialize.EndInit() { }

        /// <summary>
        /// Named ClickEvent because Control already declares Click, and a new member named Click
        /// would hide it; DblClick keeps its name since Control's counterpart is DoubleClick.
        /// </summary>
        public event EventHandler ClickEvent;
        public event EventHandler DblClick;
        /// <summary>
        /// Each Raise method forwards sender and arguments unchanged, so handlers see whatever
        /// sender the caller passed, not necessarily this wrapper; with no subscribers the
        /// null-conditional call does nothing.
        /// </summary>
        internal void RaiseOnClickEvent(object sender, EventArgs e) { ClickEvent?.Invoke(sender, e); }
        internal void RaiseOnDblClick(object sender, EventArgs e) { DblClick?.Invoke(sender, e); }
        /// <summary>
        /// The Changing and Changed range events for each axis carry the same three fields but are
        /// separate delegate and argument types, so a handler written for one can't be attached to
        /// the other.
        /// </summary>
        public event _DTrendViewerEvents_XScActualRangeChangingEventHandler XScActualRangeChanging;
        internal void RaiseOnXScActualRangeChanging(object sender, _DTrendViewerEvents_XScActualRangeChangingEvent e) { XScActualRangeChanging?.Invoke(sender, e); }
        public event _DTrendViewerEvents_YScActualRangeChangingEventHandler YScActualRangeChanging;
        internal void RaiseOnYScActualRangeChanging(object sender, _DTrendViewerEvents_YScActualRangeChangingEvent e) { YScActualRangeChanging?.Invoke(sender, e); }
        public event _DTrendViewerEvents_CurveMovedEventHandler CurveMoved;
        internal void RaiseOnCurveMoved(object sender, _DTrendViewerEvents_CurveMovedEvent e) { CurveMoved?.Invoke(sender, e); }
        public event _DTrendViewerEvents_PostDrawCurvesEventHandler PostDrawCurves;
        internal void RaiseOnPostDrawCurves(object sender, _DTrendViewerEvents_PostDrawCurvesEvent e) { PostDrawCurves?.Invoke(sender, e); }
        public event _DTrendViewerEvents_PreDrawCurvesEventHandler PreDrawCurves;
        internal void RaiseOnPreDrawCurves(object sender, _DTrendViewerEvents_PreDrawCurvesEvent e) { PreDrawCurves?.Invoke(sender, e); }
        public event _DTrendViewerEvents_YScalePosChangedEventHandler YScalePosChanged;
        internal void RaiseOnYScalePosChanged(object sender, _DTrendViewerEvents_YScalePosChangedEvent e) { YScalePosChanged?.Invoke(sender, e); }
        public event _DTrendViewerEvents_YScaleChangedEventHandler YScaleChanged;
        internal void RaiseOnYScaleChanged(object sender, _DTrendViewerEvents_YScaleChangedEvent e) { YScaleChanged?.Invoke(sender, e); }
        public event _DTrendViewerEvents_YScActualRangeChangedEventHandler YScActualRangeChanged;
        internal void RaiseOnYScActualRangeChanged(object sender, _DTrendViewerEvents_YScActualRangeChangedEvent e) { YScActualRangeChanged?.Invoke(sender, e); }
        public event _DTrendViewerEvents_XScalePosChangedEventHandler XScalePosChanged;
        internal void RaiseOnXScalePosChanged(object sender, _DTrendViewerEvents_XScalePosChangedEvent e) { XScalePosChanged?.Invoke(sender, e); }
        public event _DTrendViewerEvents_XScaleChangedEventHandler XScaleChanged;
        internal void RaiseOnXScaleChanged(object sender, _DTrendViewerEvents_XScaleChangedEvent e) { XScaleChanged?.Invoke(sender, e); }
        public event _DTrendViewerEvents_XScActualRangeChangedEventHandler XScActualRangeChanged;
        internal void RaiseOnXScActualRangeChanged(object sender, _DTrendViewerEvents_XScActualRangeChangedEvent e) { XScActualRangeChanged?.Invoke(sender, e); }
        public event _DTrendViewerEvents_RulerPosChangedEventHandler RulerPosChanged;
        internal void RaiseOnRulerPosChanged(object sender, _DTrendViewerEvents_RulerPosChangedEvent e) { RulerPosChanged?.Invoke(sender, e); }
        public event _DTrendViewerEvents_CurveChangedEventHandler CurveChanged;
        internal void RaiseOnCurveChanged(object sender, _DTrendViewerEvents_CurveChangedEvent e) { CurveChanged?.Invoke(sender, e); }
        public event _DTrendViewerEvents_CurveRulerPosChangedEventHandler CurveRulerPosChanged;
        internal void RaiseOnCurveRulerPosChanged(object sender, _DTrendViewerEvents_CurveRulerPosChangedEvent e) { CurveRulerPosChanged?.Invoke(sender, e); }
        public event _DTrendViewerEvents_CurveAuxChangedEventHandler CurveAuxChanged;
        internal void RaiseOnCurveAuxChanged(object sender, _DTrendViewerEvents_CurveAuxChangedEvent e) { CurveAuxChanged?.Invoke(sender, e); }
        /// <summary>
        /// The Event suffix on the mouse and key events avoids clashing with Control's own MouseUp,
        /// MouseMove, MouseDown, KeyUp, KeyPress and KeyDown, which stay available on the wrapper
        /// with their standard WinForms arguments.
        /// </summary>
        public event _DTrendViewerEvents_MouseUpEventHandler MouseUpEvent;
        internal void RaiseOnMouseUpEvent(object sender, _DTrendViewerEvents_MouseUpEvent e) { MouseUpEvent?.Invoke(sender, e); }
        public event _DTrendViewerEvents_MouseMoveEventHandler MouseMoveEvent;
        internal void RaiseOnMouseMoveEvent(object sender, _DTrendViewerEvents_MouseMoveEvent e) { MouseMoveEvent?.Invoke(sender, e); }
        public event _DTrendViewerEvents_MouseDownEventHandler MouseDownEvent;
        internal void RaiseOnMouseDownEvent(object sender, _DTrendViewerEvents_MouseDownEvent e) { MouseDownEvent?.Invoke(sender, e); }
        public event _DTrendViewerEvents_KeyUpEventHandler KeyUpEvent;
        internal void RaiseOnKeyUpEvent(object sender, _DTrendViewerEvents_KeyUpEvent e) { KeyUpEvent?.Invoke(sender, e); }
        public event _DTrendViewerEvents_KeyPressEventHandler KeyPressEvent;
        internal void RaiseOnKeyPressEvent(object sender, _DTrendViewerEvents_KeyPressEvent e) { KeyPressEvent?.Invoke(sender, e); }
        public event _DTrendViewerEvents_KeyDownEventHandler KeyDownEvent;
        internal void RaiseOnKeyDownEvent(object sender, _DTrendViewerEvents_KeyDownEvent e) { KeyDownEvent?.Invoke(sender, e); }
    }

    /// <summary>
    /// Each delegate below takes the raw sender plus one argument object, shaped like EventHandler
    /// but with an argument class that does not derive from EventArgs.
    /// </summary>
    public delegate void _DTrendViewerEvents_XScActualRangeChangingEventHandler(object sender, _DTrendViewerEvents_XScActualRangeChangingEvent e);

    /// <summary>
    /// Like every argument class here, the fields are public and writable and the constructor
    /// stores its parameters as given, with no checks. The scale and the old bounds are typed
    /// object, so null or any boxed value is accepted.
    /// </summary>
    public class _DTrendViewerEvents_XScActualRangeChangingEvent {
        public object pXScale;
        public object oldMin;
        public object oldMax;
        public _DTrendViewerEvents_XScActualRangeChangingEvent(object pXScale, object oldMin, object oldMax) { this.pXScale = pXScale; this.oldMin = oldMin; this.oldMax = oldMax; }
    }

    public delegate void _DTrendViewerEvents_YScActualRangeChangingEventHandler(object sender, _DTrendViewerEvents_YScActualRangeChangingEvent e);

    public class _DTrendViewerEvents_YScActualRangeChangingEvent {
        public object pYScale;
        public object oldMin;
        public object oldMax;
        public _DTrendViewerEvents_YScActualRangeChangingEvent(object pYScale, object oldMin, object oldMax) { this.pYScale = pYScale; this.oldMin = oldMin; this.oldMax = oldMax; }
    }

    public delegate void _DTrendViewerEvents_CurveMovedEventHandler(object sender, _DTrendViewerEvents_CurveMovedEvent e);

    /// <summary>
    /// The only argument class with both an old and an actual position. The constructor takes them
    /// as oldX, oldY, actualX, actualY, and all are object, so arguments swapped at a call site
    /// still compile.
    /// </summary>
    public class _DTrendViewerEvents_CurveMovedEvent {
        public object pCurve;
        public object oldX;
        public object oldY;
        public object actualX;
        public object actualY;
        public _DTrendViewerEvents_CurveMovedEvent(object pCurve, object oldX, object oldY, object actualX, object actualY) { this.pCurve = pCurve; this.oldX = oldX; this.oldY = oldY; this.actualX = actualX; this.actualY = actualY; }
    }

    public delegate void _DTrendViewerEvents_PostDrawCurvesEventHandler(object sender, _DTrendViewerEvents_PostDrawCurvesEvent e);

    /// <summary>
    /// PostDrawCurves and PreDrawCurves carry the same five int fields in the same order: the
    /// device context handle as an int, then left, top, width and height.
    /// </summary>
    public class _DTrendViewerEvents_PostDrawCurvesEvent {
        public int hDC;
        public int left;
        public int top;
        public int width;
        public int height;
        public _DTrendViewerEvents_PostDrawCurvesEvent(int hDC, int left, int top, int width, int height) { this.hDC = hDC; this.left = left; this.top = top; this.width = width; this.height = height; }
    }

    public delegate void _DTrendViewerEvents_PreDrawCurvesEventHandler(object sender, _DTrendViewerEvents_PreDrawCurvesEvent e);

    public class _DTrendViewerEvents_PreDrawCurvesEvent {
        public int hDC;
        public int left;
        public int top;
        public int width;
        public int height;
        public _DTrendViewerEvents_PreDrawCurvesEvent(int hDC, int left, int top, int width, int height) { this.hDC = hDC; this.left = left; this.top = top; this.width = width; this.height = height; }
    }

    public delegate void _DTrendViewerEvents_YScalePosChangedEventHandler(object sender, _DTrendViewerEvents_YScalePosChangedEvent e);

    /// <summary>
    /// The position-changed and scale-changed events for each axis carry only the affected scale
    /// object.
    /// </summary>
    public class _DTrendViewerEvents_YScalePosChangedEvent {
        public object pYScale;
        public _DTrendViewerEvents_YScalePosChangedEvent(object pYScale) { this.pYScale = pYScale; }
    }

    public delegate void _DTrendViewerEvents_YScaleChangedEventHandler(object sender, _DTrendViewerEvents_YScaleChangedEvent e);

    public class _DTrendViewerEvents_YScaleChangedEvent {
        public object pYScale;
        public _DTrendViewerEvents_YScaleChangedEvent(object pYScale) { this.pYScale = pYScale; }
    }

    public delegate void _DTrendViewerEvents_YScActualRangeChangedEventHandler(object sender, _DTrendViewerEvents_YScActualRangeChangedEvent e);

    public class _DTrendViewerEvents_YScActualRangeChangedEvent {
        public object pYScale;
        public object oldMin;
        public object oldMax;
        public _DTrendViewerEvents_YScActualRangeChangedEvent(object pYScale, object oldMin, object oldMax) { this.pYScale = pYScale; this.oldMin = oldMin; this.oldMax = oldMax; }
    }

    public delegate void _DTrendViewerEvents_XScalePosChangedEventHandler(object sender, _DTrendViewerEvents_XScalePosChangedEvent e);

    public class _DTrendViewerEvents_XScalePosChangedEvent {
        public object pXScale;
        public _DTrendViewerEvents_XScalePosChangedEvent(object pXScale) { this.pXScale = pXScale; }
    }

    public delegate void _DTrendViewerEvents_XScaleChangedEventHandler(object sender, _DTrendViewerEvents_XScaleChangedEvent e);

    public class _DTrendViewerEvents_XScaleChangedEvent {
        public object pXScale;
        public _DTrendViewerEvents_XScaleChangedEvent(object pXScale) { this.pXScale = pXScale; }
    }

    public delegate void _DTrendViewerEvents_XScActualRangeChangedEventHandler(object sender, _DTrendViewerEvents_XScActualRangeChangedEvent e);

    public class _DTrendViewerEvents_XScActualRangeChangedEvent {
        public object pXScale;
        public object oldMin;
        public object oldMax;
        public _DTrendViewerEvents_XScActualRangeChangedEvent(object pXScale, object oldMin, object oldMax) { this.pXScale = pXScale; this.oldMin = oldMin; this.oldMax = oldMax; }
    }

    public delegate void _DTrendViewerEvents_RulerPosChangedEventHandler(object sender, _DTrendViewerEvents_RulerPosChangedEvent e);

    /// <summary>
    /// RulerPosChanged passes just the ruler; CurveRulerPosChanged below adds the curve and takes
    /// the ruler first in its constructor.
    /// </summary>
    public class _DTrendViewerEvents_RulerPosChangedEvent {
        public object pRuler;
        public _DTrendViewerEvents_RulerPosChangedEvent(object pRuler) { this.pRuler = pRuler; }
    }

    public delegate void _DTrendViewerEvents_CurveChangedEventHandler(object sender, _DTrendViewerEvents_CurveChangedEvent e);

    public class _DTrendViewerEvents_CurveChangedEvent {
        public object pCurve;
        public _DTrendViewerEvents_CurveChangedEvent(object pCurve) { this.pCurve = pCurve; }
    }

    public delegate void _DTrendViewerEvents_CurveRulerPosChangedEventHandler(object sender, _DTrendViewerEvents_CurveRulerPosChangedEvent e);

    public class _DTrendViewerEvents_CurveRulerPosChangedEvent {
        public object pRuler;
        public object pCurve;
        public _DTrendViewerEvents_CurveRulerPosChangedEvent(object pRuler, object pCurve) { this.pRuler = pRuler; this.pCurve = pCurve; }
    }

    public delegate void _DTrendViewerEvents_CurveAuxChangedEventHandler(object sender, _DTrendViewerEvents_CurveAuxChangedEvent e);

    /// <summary>
    /// This class names its single field curve rather than pCurve, unlike the other curve events,
    /// so handlers must use that name.
    /// </summary>
    public class _DTrendViewerEvents_CurveAuxChangedEvent {
        public object curve;
        public _DTrendViewerEvents_CurveAuxChangedEvent(object curve) { this.curve = curve; }
    }

    public delegate void _DTrendViewerEvents_MouseUpEventHandler(object sender, _DTrendViewerEvents_MouseUpEvent e);

    /// <summary>
    /// The three mouse argument classes share one layout: button and shift as short codes, then the
    /// x and y position as int.
    /// </summary>
    public class _DTrendViewerEvents_MouseUpEvent {
        public short button;
        public short shift;
        public int x;
        public int y;
        public _DTrendViewerEvents_MouseUpEvent(short button, short shift, int x, int y) { this.button = button; this.shift = shift; this.x = x; this.y = y; }
    }

    public delegate void _DTrendViewerEvents_MouseMoveEventHandler(object sender, _DTrendViewerEvents_MouseMoveEvent e);

    public class _DTrendViewerEvents_MouseMoveEvent {
        public short button;
        public short shift;
        public int x;
        public int y;
        public _DTrendViewerEvents_MouseMoveEvent(short button, short shift, int x, int y) { this.button = button; this.shift = shift; this.x = x; this.y = y; }
    }

    public delegate void _DTrendViewerEvents_MouseDownEventHandler(object sender, _DTrendViewerEvents_MouseDownEvent e);

    public class _DTrendViewerEvents_MouseDownEvent {
        public short button;
        public short shift;
        public int x;
        public int y;
        public _DTrendViewerEvents_MouseDownEvent(short button, short shift, int x, int y) { this.button = button; this.shift = shift; this.x = x; this.y = y; }
    }

    public delegate void _DTrendViewerEvents_KeyUpEventHandler(object sender, _DTrendViewerEvents_KeyUpEvent e);

    /// <summary>
    /// KeyUp and KeyDown carry a key code and a shift state; KeyPress below carries only a keyAscii
    /// character code.
    /// </summary>
    public class _DTrendViewerEvents_KeyUpEvent {
        public short keyCode;
        public short shift;
        public _DTrendViewerEvents_KeyUpEvent(short keyCode, short shift) { this.keyCode = keyCode; this.shift = shift; }
    }

    public delegate void _DTrendViewerEvents_KeyPressEventHandler(object sender, _DTrendViewerEvents_KeyPressEvent e);

    public class _DTrendViewerEvents_KeyPressEvent {
        public short keyAscii;
        public _DTrendViewerEvents_KeyPressEvent(short keyAscii) { this.keyAscii = keyAscii; }
    }

    public delegate void _DTrendViewerEvents_KeyDownEventHandler(object sender, _DTrendViewerEvents_KeyDownEvent e);

    public class _DTrendViewerEvents_KeyDownEvent {
        public short keyCode;
        public short shift;
        public _DTrendViewerEvents_KeyDownEvent(short keyCode, short shift) { this.keyCode = keyCode; this.shift = shift; }
    }
}
