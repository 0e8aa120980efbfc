using System;
using Ixmetia.IDTMKitRemote.FactoryManager.ParameterControl;

namespace DRASATOR.DTMPumpDrive2Views
{
    /// <summary>Passes a parameter control's validity event on to its own subscribers.</summary>
    public class EventWrapper : MarshalByRefObject
    {
        public EventWrapper(IParameterControl control)
        {
            control.ParameterValidEvent += e => ParameterValidEvent?.Invoke(e);
        }

        public event ParameterValidEventHandler ParameterValidEvent;
    }
}
