/*
 * Receives callbacks from the TrendViewer control's `_DTrendViewerEvents` interface and turns each
 * one into an event on the owning `AxTrendViewer`. Every handler follows the same path: it wraps
 * the call's arguments in a matching event-args object, then calls the parent's Raise method with
 * the parent itself as sender. The key handlers also copy the possibly edited key value back into
 * their by-reference parameter, so listeners on the managed side can change what the caller
 * receives. The only state is the parent reference fixed at construction.
 */
namespace AxTRENDVIEWERLib {
    using System;
    using System.CodeDom.Compiler;
    
    
    /// <summary>
    /// Managed Event Multicaster for _DTrendViewerEvents.
    /// </summary>
    public class AxTrendViewerEventMulticaster : TRENDVIEWERLib._DTrendViewerEvents {
        
        /// <summary>
        /// Set once in the constructor and never reassigned. Every handler dereferences it, so a
        /// multicaster built with a null parent throws `NullReferenceException` on its first event.
        /// </summary>
        private AxTrendViewer parent;
        
        public AxTrendViewerEventMulticaster(AxTrendViewer parent) {
            this.parent = parent;
        }
        
        /// <summary>
        /// Scale, curve and ruler arguments arrive as plain objects and are passed on unconverted.
        /// Listeners must cast them to the types the control actually supplies.
        /// </summary>
        public virtual void XScActualRangeChanging(object pXScale, object oldMin, object oldMax) {
            _DTrendViewerEvents_XScActualRangeChangingEvent e = new _DTrendViewerEvents_XScActualRangeChangingEvent(pXScale, oldMin, oldMax);
            parent.RaiseOnXScActualRangeChanging(parent, e);
        }
        
        public virtual void YScActualRangeChanging(object pYScale, object oldMin, object oldMax) {
            _DTrendViewerEvents_YScActualRangeChangingEvent e = new _DTrendViewerEvents_YScActualRangeChangingEvent(pYScale, oldMin, oldMax);
            parent.RaiseOnYScActualRangeChanging(parent, e);
        }
        
        public virtual void CurveMoved(object pCurve, object oldX, object oldY, object actualX, object actualY) {
            _DTrendViewerEvents_CurveMovedEvent e = new _DTrendViewerEvents_CurveMovedEvent(pCurve, oldX, oldY, actualX, actualY);
            parent.RaiseOnCurveMoved(parent, e);
        }
        
        /// <summary>
        /// The device context handle comes in as an `int` along with the drawing rectangle, and all
        /// five values are forwarded exactly as received.
        /// </summary>
        public virtual void PostDrawCurves(int hDC, int left, int top, int width, int height) {
            _DTrendViewerEvents_PostDrawCurvesEvent e = new _DTrendViewerEvents_PostDrawCurvesEvent(hDC, left, top, width, height);
            parent.RaiseOnPostDrawCurves(parent, e);
        }
        
        public virtual void PreDrawCurves(int hDC, int left, int top, int width, int height) {
            _DTrendViewerEvents_PreDrawCurvesEvent e = new _DTrendViewerEvents_PreDrawCurvesEvent(hDC, left, top, width, height);
            parent.RaiseOnPreDrawCurves(parent, e);
        }
        
        /// <summary>
        /// The single-argument notifications carry only the affected object. The args object holds
        /// just that reference and adds no other data.
        /// </summary>
        public virtual void YScalePosChanged(object pYScale) {
            _DTrendViewerEvents_YScalePosChangedEvent e = new _DTrendViewerEvents_YScalePosChangedEvent(pYScale);
            parent.RaiseOnYScalePosChanged(parent, e);
        }
        
        public virtual void YScaleChanged(object pYScale) {
            _DTrendViewerEvents_YScaleChangedEvent e = new _DTrendViewerEvents_YScaleChangedEvent(pYScale);
            parent.RaiseOnYScaleChanged(parent, e);
        }
        
        public virtual void YScActualRangeChanged(object pYScale, object oldMin, object oldMax) {
            _DTrendViewerEvents_YScActualRangeChangedEvent e = new _DTrendViewerEvents_YScActualRangeChangedEvent(pYScale, oldMin, oldMax);
            parent.RaiseOnYScActualRangeChanged(parent, e);
        }
        
        public virtual void XScalePosChanged(object pXScale) {
            _DTrendViewerEvents_XScalePosChangedEvent e = new _DTrendViewerEvents_XScalePosChangedEvent(pXScale);
            parent.RaiseOnXScalePosChanged(parent, e);
        }
        
        public virtual void XScaleChanged(object pXScale) {
            _DTrendViewerEvents_XScaleChangedEvent e = new _DTrendViewerEvents_XScaleChangedEvent(pXScale);
            parent.RaiseOnXScaleChanged(parent, e);
        }
        
        public virtual void XScActualRangeChanged(object pXScale, object oldMin, object oldMax) {
            _DTrendViewerEvents_XScActualRangeChangedEvent e = new _DTrendViewerEvents_XScActualRangeChangedEvent(pXScale, oldMin, oldMax);
            parent.RaiseOnXScActualRangeChanged(parent, e);
        }
        
        public virtual void RulerPosChanged(object pRuler) {
            _DTrendViewerEvents_RulerPosChangedEvent e = new _DTrendViewerEvents_RulerPosChangedEvent(pRuler);
            parent.RaiseOnRulerPosChanged(parent, e);
        }
        
        public virtual void CurveChanged(object pCurve) {
            _DTrendViewerEvents_CurveChangedEvent e = new _DTrendViewerEvents_CurveChangedEvent(pCurve);
            parent.RaiseOnCurveChanged(parent, e);
        }
        
        public virtual void CurveRulerPosChanged(object pRuler, object pCurve) {
            _DTrendViewerEvents_CurveRulerPosChangedEvent e = new _DTrendViewerEvents_CurveRulerPosChangedEvent(pRuler, pCurve);
            parent.RaiseOnCurveRulerPosChanged(parent, e);
        }
        
        public virtual void CurveAuxChanged(object curve) {
            _DTrendViewerEvents_CurveAuxChangedEvent e = new _DTrendViewerEvents_CurveAuxChangedEvent(curve);
            parent.RaiseOnCurveAuxChanged(parent, e);
        }
        
        /// <summary>
        /// `button` and `shift` stay `short` values and `x`/`y` stay `int`. They are not mapped to
        /// `MouseEventArgs` or managed key flags, so listeners decode them themselves.
        /// </summary>
        public virtual void MouseUp(short button, short shift, int x, int y) {
            _DTrendViewerEvents_MouseUpEvent e = new _DTrendViewerEvents_MouseUpEvent(button, shift, x, y);
            parent.RaiseOnMouseUpEvent(parent, e);
        }
        
        public virtual void MouseMove(short button, short shift, int x, int y) {
            _DTrendViewerEvents_MouseMoveEvent e = new _DTrendViewerEvents_MouseMoveEvent(button, shift, x, y);
            parent.RaiseOnMouseMoveEvent(parent, e);
        }
        
        public virtual void MouseDown(short button, short shift, int x, int y) {
            _DTrendViewerEvents_MouseDownEvent e = new _DTrendViewerEvents_MouseDownEvent(button, shift, x, y);
            parent.RaiseOnMouseDownEvent(parent, e);
        }
        
        /// <summary>
        /// The key code is copied into the args object, listeners may overwrite `e.keyCode`, and
        /// the value is written back through `ref` after they return. For example, if a listener
        /// sets `e.keyCode` to 0, the caller sees 0 instead of the original code.
        /// </summary>
        public virtual void KeyUp(ref short keyCode, short shift) {
            _DTrendViewerEvents_KeyUpEvent e = new _DTrendViewerEvents_KeyUpEvent(keyCode, shift);
            parent.RaiseOnKeyUpEvent(parent, e);
            // This write-back must follow the Raise call. Moving it earlier would hand the caller
            // the unedited code and drop any listener's change.
            keyCode = e.keyCode;
        }
        
        /// <summary>
        /// Works like KeyUp, but only `keyAscii` is round-tripped. A listener's new value in
        /// `e.keyAscii` replaces the caller's character after the Raise call returns.
        /// </summary>
        public virtual void KeyPress(ref short keyAscii) {
            _DTrendViewerEvents_KeyPressEvent e = new _DTrendViewerEvents_KeyPressEvent(keyAscii);
            parent.RaiseOnKeyPressEvent(parent, e);
            keyAscii = e.keyAscii;
        }
        
        /// <summary>
        /// Works like KeyUp: `keyCode` is round-tripped through the args object while `shift` is
        /// passed in by value and cannot be changed by listeners.
        /// </summary>
        public virtual void KeyDown(ref short keyCode, short shift) {
            _DTrendViewerEvents_KeyDownEvent e = new _DTrendViewerEvents_KeyDownEvent(keyCode, shift);
            parent.RaiseOnKeyDownEvent(parent, e);
            keyCode = e.keyCode;
        }
        
        /// <summary>
        /// The callback has no parameters, so a fresh empty `System.EventArgs` is built for each
        /// double-click.
        /// </summary>
        public virtual void DblClick() {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnDblClick(parent, e);
        }
        
        /// <summary>
        /// Routed to `RaiseOnClickEvent` rather than a method named after `Click`, with a new empty
        /// `EventArgs` on every call.
        /// </summary>
        public virtual void Click() {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnClickEvent(parent, e);
        }
    }
}
