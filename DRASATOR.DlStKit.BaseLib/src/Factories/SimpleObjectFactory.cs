/*
 * Maps string names to shared service instances: each of the three parameter-handler names returns
 * the same lazily built handler, and both log-monitor names return the same lazily built console
 * monitor.
 */
using System;
using DRASATOR.DlStKit.IBaseLib.Parameter;
using DRASATOR.DlStKit.IBaseLib.Logging;
using DRASATOR.DlStKit.IBaseLib;

namespace DRASATOR.DlStKit.BaseLib.Factories
{
	public class SimpleObjectFactory:IObjectFactory
	{
		/// <summary>
		/// Stays null until the first request, then is reused for the factory's lifetime.
		/// </summary>
		private Parameter.SimpleParameterHandler simpleParameterHandler=null;
		private ConsoleLogMonitor traceLogMonitor=null;
         
		private Parameter.SimpleParameterHandler ParameterHandler
		{
			get
			{
				if(simpleParameterHandler==null)
				{
					simpleParameterHandler=new Parameter.SimpleParameterHandler(this);
				}
				return simpleParameterHandler;
			}
		}

		private IBaseLib.Logging.ILogMonitor LogMonitor
		{
			get
			{
				if(traceLogMonitor==null)
				{
					traceLogMonitor=new ConsoleLogMonitor();
				}
				return traceLogMonitor;
			}
		}
      
		#region IObjectFactory-Member

		public object getObject(string ObjectName)
		{
			object o=null;

			switch(ObjectName)
			{
				case "IParameterHandler":
					o=ParameterHandler;
					break;
				case "IParameterHandler2":
					o=ParameterHandler;
					break;
				case "IParameterHandler3":
					o=ParameterHandler;
					break;
				case "ILogMonitor":
					o=LogMonitor;
					break;
				case "ILogMonitor2":
					o=LogMonitor;
					break;
				// Any other name, null included, returns null rather than throwing.
				default:
					o= null;
					break;
			}
			return o;
		}

		public void releaseObject(ref object obj)
		{
			// Shared instances cannot be handed back; every call throws.
			throw new NotSupportedException(); 
		}

		#endregion
	}  
}
