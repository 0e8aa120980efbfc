/*
 * Receives trend viewer events through the _DTrendViewerEvents interface and passes each one on to
 * a matching delegate held in a public field. Each interface method checks its own field and, when
 * it is set, invokes it with the same arguments in the same order; when it is null, the event is
 * dropped with no effect. The constructor is internal and sets nothing, and no method here assigns
 * a field, so the fields and m_dwCookie must be filled by the code holding the helper before any
 * event reaches a handler.
 */
namespace TRENDVIEWERLib
{
    /// <summary>
    /// ClassInterfaceType.None keeps COM from generating a class interface, so COM callers see only
    /// the implemented _DTrendViewerEvents interface.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _DTrendViewerEvents_SinkHelper : TRENDVIEWERLib._DTrendViewerEvents
    {
        /// <summary>
        /// There is one field per event. Each holds either null or a delegate, which may combine
        /// several handlers, and the method of the same event name below invokes it.
        /// </summary>
        public TRENDVIEWERLib._DTrendViewerEvents_XScActualRangeChangingEventHandler m_XScActualRangeChangingDelegate;
        public TRENDVIEWERLib._DTrendViewerEvents_YScActualRangeChangingEventHandler m_YScActualRangeChangingDelegate;
        public TRENDVIEWERLib._DTrendViewerEvents_CurveMovedEventHandler m_CurveMovedDelegate;
        public TRENDVIEWERLib._DTrendViewerEvents_PostDrawCurvesEventHandler m_PostDrawCurvesDelegate;
        public TRENDVIEWERLib._DTrendViewerEvents_PreDrawCurvesEventHandler m_PreDrawCurvesDelegate;
        public TRENDVIEWERLib._DTrendViewerEvents_YScalePosChangedEventHandler m_YScalePosChangedDelegate;
        public TRENDVIEWERLib._DTrendViewerEvents_YScaleChangedEventHandler m_YScaleChangedDelegate;
        public TRENDVIEWERLib._DTrendViewerEvents_YScActualRangeChangedEventHandler m_YScActualRangeChangedDelegate;
        public TRENDVIEWERLib._DTrendViewerEvents_XScalePosChangedEventHandler m_XScalePosChangedDelegate;
        public TRENDVIEWERLib._DTrendViewerEvents_XScaleChangedEventHandler m_XScaleChangedDelegate;
        public TRENDVIEWERLib._DTrendViewerEvents_XScActualRangeChangedEventHandler m_XScActualRangeChangedDelegate;
        public TRENDVIEWERLib._DTrendViewerEvents_RulerPosChangedEventHandler m_RulerPosChangedDelegate;
        public TRENDVIEWERLib._DTrendViewerEvents_CurveChangedEventHandler m_CurveChangedDelegate;
        public TRENDVIEWERLib._DTrendViewerEvents_CurveRulerPosChangedEventHandler m_CurveRulerPosChangedDelegate;
        public TRENDVIEWERLib._DTrendViewerEvents_CurveAuxChangedEventHandler m_CurveAuxChangedDelegate;
        public TRENDVIEWERLib._DTrendViewerEvents_MouseUpEventHandler m_MouseUpDelegate;
        public TRENDVIEWERLib._DTrendViewerEvents_MouseMoveEventHandler m_MouseMoveDelegate;
        public TRENDVIEWERLib._DTrendViewerEvents_MouseDownEventHandler m_MouseDownDelegate;
        public TRENDVIEWERLib._DTrendViewerEvents_KeyUpEventHandler m_KeyUpDelegate;
        public TRENDVIEWERLib._DTrendViewerEvents_KeyPressEventHandler m_KeyPressDelegate;
        public TRENDVIEWERLib._DTrendViewerEvents_KeyDownEventHandler m_KeyDownDelegate;
        public TRENDVIEWERLib._DTrendViewerEvents_DblClickEventHandler m_DblClickDelegate;
        public TRENDVIEWERLib._DTrendViewerEvents_ClickEventHandler m_ClickDelegate;
        /// <summary>
        /// Starts at 0 and is public so the code holding the helper can keep an int alongside it;
        /// no method in this class reads or writes it.
        /// </summary>
        public int m_dwCookie = 0;
        /// <summary>
        /// Internal, so only code in this assembly can create the helper; it leaves every delegate
        /// null.
        /// </summary>
        internal _DTrendViewerEvents_SinkHelper()
        {
        }
        /// <summary>
        /// The null check turns an event with no handler into a no-op, since invoking a null
        /// delegate would throw NullReferenceException. The three arguments go through as objects,
        /// untouched.
        /// </summary>
        public void XScActualRangeChanging(object a, object b, object c)
        {
            if (m_XScActualRangeChangingDelegate != null) { m_XScActualRangeChangingDelegate.Invoke(a, b, c); return; }
        }
        public void YScActualRangeChanging(object a, object b, object c)
        {
            if (m_YScActualRangeChangingDelegate != null) { m_YScActualRangeChangingDelegate.Invoke(a, b, c); return; }
        }
        /// <summary>
        /// The five arguments reach the handler in the order a to e, exactly as the caller passed
        /// them.
        /// </summary>
        public void CurveMoved(object a, object b, object c, object d, object e)
        {
            if (m_CurveMovedDelegate != null) { m_CurveMovedDelegate.Invoke(a, b, c, d, e); return; }
        }
        /// <summary>
        /// Unlike the range and curve events, these pass ints, so the handler receives the same
        /// five integer values the interface call carried.
        /// </summary>
        public void PostDrawCurves(int a, int b, int c, int d, int e)
        {
            if (m_PostDrawCurvesDelegate != null) { m_PostDrawCurvesDelegate.Invoke(a, b, c, d, e); return; }
        }
        /// <summary>
        /// Same shape as PostDrawCurves, forwarding five ints to its own delegate.
        /// </summary>
        public void PreDrawCurves(int a, int b, int c, int d, int e)
        {
            if (m_PreDrawCurvesDelegate != null) { m_PreDrawCurvesDelegate.Invoke(a, b, c, d, e); return; }
        }
        public void YScalePosChanged(object a)
        {
            if (m_YScalePosChangedDelegate != null) { m_YScalePosChangedDelegate.Invoke(a); return; }
        }
        public void YScaleChanged(object a)
        {
            if (m_YScaleChangedDelegate != null) { m_YScaleChangedDelegate.Invoke(a); return; }
        }
        public void YScActualRangeChanged(object a, object b, object c)
        {
            if (m_YScActualRangeChangedDelegate != null) { m_YScActualRangeChangedDelegate.Invoke(a, b, c); return; }
        }
        public void XScalePosChanged(object a)
        {
            if (m_XScalePosChangedDelegate != null) { m_XScalePosChangedDelegate.Invoke(a); return; }
        }
        public void XScaleChanged(object a)
        {
            if (m_XScaleChangedDelegate != null) { m_XScaleChangedDelegate.Invoke(a); return; }
        }
        public void XScActualRangeChanged(object a, object b, object c)
        {
            if (m_XScActualRangeChangedDelegate != null) { m_XScActualRangeChangedDelegate.Invoke(a, b, c); return; }
        }
        public void RulerPosChanged(object a)
        {
            if (m_RulerPosChangedDelegate != null) { m_RulerPosChangedDelegate.Invoke(a); return; }
        }
        public void CurveChanged(object a)
        {
            if (m_CurveChangedDelegate != null) { m_CurveChangedDelegate.Invoke(a); return; }
        }
        /// <summary>
        /// Forwards two objects, in order, to the handler.
        /// </summary>
        public void CurveRulerPosChanged(object a, object b)
        {
            if (m_CurveRulerPosChangedDelegate != null) { m_CurveRulerPosChangedDelegate.Invoke(a, b); return; }
        }
        public void CurveAuxChanged(object a)
        {
            if (m_CurveAuxChangedDelegate != null) { m_CurveAuxChangedDelegate.Invoke(a); return; }
        }
        /// <summary>
        /// The mouse events pass two shorts followed by two ints to the handler unchanged.
        /// </summary>
        public void MouseUp(short a, short b, int c, int d)
        {
            if (m_MouseUpDelegate != null) { m_MouseUpDelegate.Invoke(a, b, c, d); return; }
        }
        public void MouseMove(short a, short b, int c, int d)
        {
            if (m_MouseMoveDelegate != null) { m_MouseMoveDelegate.Invoke(a, b, c, d); return; }
        }
        public void MouseDown(short a, short b, int c, int d)
        {
            if (m_MouseDownDelegate != null) { m_MouseDownDelegate.Invoke(a, b, c, d); return; }
        }
        /// <summary>
        /// a is passed by ref through to the handler, so a value the handler writes into it goes
        /// back to whoever raised KeyUp. With no handler, a stays as received.
        /// </summary>
        public void KeyUp(ref short a, short b)
        {
            if (m_KeyUpDelegate != null) { m_KeyUpDelegate.Invoke(ref a, b); return; }
        }
        /// <summary>
        /// Same ref passing as KeyUp: the handler may change a, and the caller sees the new value.
        /// </summary>
        public void KeyPress(ref short a)
        {
            if (m_KeyPressDelegate != null) { m_KeyPressDelegate.Invoke(ref a); return; }
        }
        /// <summary>
        /// Like KeyUp, a flows by ref both ways while b is passed by value.
        /// </summary>
        public void KeyDown(ref short a, short b)
        {
            if (m_KeyDownDelegate != null) { m_KeyDownDelegate.Invoke(ref a, b); return; }
        }
        /// <summary>
        /// Takes no arguments, so the handler learns only that a double click was reported.
        /// </summary>
        public void DblClick()
        {
            if (m_DblClickDelegate != null) { m_DblClickDelegate.Invoke(); return; }
        }
        /// <summary>
        /// Like DblClick, this carries no data and does nothing when no handler is set.
        /// </summary>
        public void Click()
        {
            if (m_ClickDelegate != null) { m_ClickDelegate.Invoke(); return; }
        }
    }
}
