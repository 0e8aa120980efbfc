using System.Windows.Forms;

namespace Ixmetia.DTMKit.Controls
{
    /// <summary>
    /// Invokes a delegate asynchronously on the thread of the given control
    /// by means of BeginInvoke. Any exception raised while posting the call is ignored.
    /// </summary>
    public class InvokeBugfix
    {
        public static void Invoke(Control control, System.Delegate function, object[] parms)
        {
            try
            {
                // BeginInvoke posts without waiting, so the caller never blocks on the UI thread.
                // Failures such as a control with no handle yet or one already disposed are
                // ignored and the call is silently lost.
                control.BeginInvoke(function, parms);
            }
            catch
            {
            }
        }
    }
}
