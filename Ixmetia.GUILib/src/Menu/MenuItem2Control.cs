/*
 * Base for item controls that raise clicks carrying the descriptor they were built with. Init
 * registers the click only when that descriptor names a handler, and PrepareToRelease removes
 * every subscriber.
 */
using System;
using Ixmetia.GUILib.GuiDescription.Command;

namespace Ixmetia.GUILib.Menu
{
    public abstract class MenuItem2Control : IItemControl
    {
        public abstract bool Visible { get; set; }

        public abstract bool Enabled { get; set; }

        private readonly CommandDescriptor mCmdDescriptor;

        protected MenuItem2Control(CommandDescriptor commandDescriptor)
        {
            mCmdDescriptor = commandDescriptor;
        }

        protected virtual void RegisterClickEvent() {}

        protected void RaiseClickEvent()
        {
            if (OnClickEvent != null)
            {
                // Reports the constructor's descriptor, which MenuBuilder's subscription forwards
                // to MenuManager.Execute.
                OnClickEvent.Invoke(mCmdDescriptor);
            }
        }

        public void Init()
        {
            OnInit();
        }

        protected virtual void OnInit()
        {
            if (!string.IsNullOrEmpty(mCmdDescriptor?.Handler))
            {
                RegisterClickEvent();
            }
        }

        public event Action<CommandDescriptor> OnClickEvent;

        public void PrepareToRelease()
        {
            UnregisterEvents();
        }

        private void UnregisterEvents()
        {
            if (OnClickEvent != null)
            {
                // GetInvocationList returns a separate array, so removing subscribers while
                // iterating over it is allowed.
                foreach (var d in OnClickEvent.GetInvocationList())
                {
                    OnClickEvent -= (Action<CommandDescriptor>)d;
                }
            }
        }
    }
}
