using System;
using System.Drawing;
using System.Windows.Forms;
using DRASATOR.BusinessModel.ViewModels;
using DRASATOR.BusinessModel.ViewModels.ParameterViewModels;
using Ixmetia.DTMKit.Engine;
using Ixmetia.IDTMKitRemote.FactoryManager.ParameterControl;

namespace DRASATOR.GUILib.Parameter
{
    public abstract partial class ParameterControl : NodeControl, IParameterControl
    {
        private readonly ParameterViewModel mParameterViewModel;

        public abstract bool Valid { get; }

        public abstract bool Modified { get; }

        /// <summary>
        /// Konstruktor
        /// </summary>
        protected ParameterControl(ParameterViewModel parameterViewModel, IKernel kernel)
            : base(parameterViewModel, kernel)
        {
            Leave += OnParameterControlLeave;
            mParameterViewModel = parameterViewModel;
        }

        /// <summary>
        /// Aktualisiert die Hintergrundfarbe, um den Focus auf diesem Parameter anzuzeigen
        /// </summary>
        protected void UpdateThisBackColor(ParameterViewModel parameterViewModel)
        {
            // Light gray marks the parameter with search focus; Color.Empty falls back to the
            // parent's background.
            BackColor = parameterViewModel.HasSearchFocus ? Color.LightGray : Color.Empty;
            // Setzen des Focus, da das ListControl im LookDataGrid bei jedem Befehl anspringt, wegen des TabIndex Mechanismus.
            Focus();
        }

        /// <summary>
        /// Löst das Event für die Gültigkeit der Parameter aus
        /// </summary>
        protected void RaiseParameterValidEvent(string failureText)
        {
            // The event args carry the current Valid, so Valid must already reflect the new state
            // when this is called.
            ParameterValidEvent?.Invoke(new ParameterValidEventArgs(Valid, InternalId, failureText));
        }

        /// <summary>
        /// Ist der parameterInternalID Text angezeigt?
        /// </summary>
        public bool IsInteralIdShown => mParameterViewModel.ShowInternalId;

        /// <summary>
        /// Wird gefeuert, wenn sich die Gültigkeit des Parameters geändert hat.
        /// </summary>
        public event ParameterValidEventHandler ParameterValidEvent;

        /// <summary>
        /// Gibt die ParameterInternalID aus
        /// </summary>
        public int InternalId => Convert.ToInt32(mParameterViewModel.InternalId, 16);
        /// <summary>
        /// Always 0 for this control.
        /// </summary>
        public int DeviceIndex => 0;

        private void OnParameterControlLeave(object sender, EventArgs eventArgs)
        {
            // Writes only when the flag is set, so leaving a control that lacks search focus
            // raises no change.
            if (mParameterViewModel.HasSearchFocus)
            {
                mParameterViewModel.HasSearchFocus = false;
            }
        }
    }
}
