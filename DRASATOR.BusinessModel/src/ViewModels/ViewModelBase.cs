/*
 * Base for view models that raise PropertyChanged through a required GUI dispatcher and send
 * Dispose to an overridable hook.
 */
using System;
using System.ComponentModel;
using Ixmetia.Common.Dispatching;
using Ixmetia.Common.Remoting;

namespace DRASATOR.BusinessModel.ViewModels
{
    public abstract class ViewModelBase : RemotingObject, INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected readonly IDispatcher GuiDispatcher;

        protected ViewModelBase(IDispatcher guiDispatcher)
        {
            this.GuiDispatcher = guiDispatcher ?? throw new ArgumentNullException("guiDispatcher inside ViewModelBase");
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                // The method passes itself and the property name to the dispatcher; if that call
                // returns true it stops here, so the event is raised directly only when it returns
                // false.
                if (this.GuiDispatcher.BeginInvokeIfRequired(new Action<string>(OnPropertyChanged), propertyName))
                    return;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Dispose only calls OnDispose, which is empty in this base.
        /// </summary>
        public void Dispose() => OnDispose();

        protected virtual void OnDispose() { }
    }
}
