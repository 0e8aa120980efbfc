/*
 * Bundles the handlers and the device type that a kernel is configured with, as public fields
 * filled by the creator.
 */
using System.Collections;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Ixmetia.Common.Remoting;

namespace Ixmetia.DTMKit.Engine
{
	public class KernelConfiguration:RemotingObject
	{
		public Parameters Parameters;
        public Information Information;
        public Functions Functions;
        public Channels Channels;
        public Persistence Persistence;
        public Documentation Documentation;
        public DTMDeviceType DeviceType;
		
		public KernelConfiguration()
		{			
		}
		
        /// <summary>
        /// Builds a new list on each access, holding the non-null handlers in the fixed order
        /// Information, Parameters, Functions, Channels, Persistence, Documentation. DeviceType is
        /// not a handler and is left out, and changing the returned list does not change the
        /// fields.
        /// </summary>
        protected internal ArrayList Handlers
		{
			get 
			{


                ArrayList aryHandlers = new ArrayList();

                if (this.Information != null)
                {
                    aryHandlers.Add(this.Information);
                }
                if (this.Parameters != null)
                {
                    aryHandlers.Add(this.Parameters);
                }

                if (this.Functions != null)
                {
                    aryHandlers.Add(this.Functions);
                }

                if (this.Channels != null)
                {
                    aryHandlers.Add(this.Channels);
                }

                if (this.Persistence != null)
                {
                    aryHandlers.Add(this.Persistence);
                }

                if (this.Documentation != null)
                {
                    aryHandlers.Add(this.Documentation);
                }

				return aryHandlers;
			}
		}
	}
}
