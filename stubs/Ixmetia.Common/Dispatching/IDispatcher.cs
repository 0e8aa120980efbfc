// Stands in for the DTM toolkit's common library (Ixmetia.Common): runs a call on the GUI thread.
using System;

namespace Ixmetia.Common.Dispatching
{
    /// <summary>
    /// Each method returns true when the call had to be passed to the GUI thread (the caller then
    /// returns) and false when the caller is on that thread already and goes on itself.
    /// </summary>
    public interface IDispatcher
    {
        bool InvokeIfRequired(Action delegateHandler);
        bool InvokeIfRequired<T>(Action<T> delegateHandler, params object[] parameters);
        bool InvokeIfRequired<T1, T2>(Action<T1, T2> delegateHandler, params object[] parameters);
        bool BeginInvokeIfRequired(Action delegateHandler);
        bool BeginInvokeIfRequired<T>(Action<T> delegateHandler, params object[] parameters);
        bool BeginInvokeIfRequired<T1, T2>(Action<T1, T2> delegateHandler, params object[] parameters);
    }
}
