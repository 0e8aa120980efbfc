/*
 * Declares a delegate type with the standard sender-and-EventArgs event handler signature.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraBars;

namespace DRASATOR.DeviceControlsLib.ApplicationView
{
    public delegate void CyclicalUpdateTimerDelegate(Object sender, EventArgs e);
}
