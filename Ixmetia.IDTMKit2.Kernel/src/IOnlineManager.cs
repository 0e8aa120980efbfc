using System.Runtime.CompilerServices;

namespace Ixmetia.IDTMKit2.Kernel
{		
	/// <summary>
	/// Base for online managers; completion of every upload, download or function request is
	/// reported through IOFinished.
	/// </summary>
	public abstract class IOnlineManager : MarshalByRefObjectIDTMKit 
	{
		public delegate void IOFinishedDelegate(bool succeeded, string response, string error);

		private IOFinishedDelegate ioFinished;

		protected IOnlineManager()
		{
		}

		public event IOFinishedDelegate IOFinished
		{
			// Synchronized accessors lock on this instance, so concurrent subscribe and
			// unsubscribe calls cannot lose a handler.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.ioFinished += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.ioFinished -= value; 
			}
		}

		/// <summary>
		///     Sends an Event to all subscribers, if successfull or not.
		/// </summary>
		/// <param name="succeeded">A value indicating, wether the Event was successfull or not.</param>
		protected void IOFinishedEvent(bool succeeded)
		{
			// Empty strings rather than null are passed, so handlers always receive non-null
			// response and error values.
			IOFinishedEvent(succeeded, "", "");
		}

		/// <summary>
		///     Sends an Event to all subscribers, if successfull or not.
		/// </summary>
		/// <param name="succeeded">A value indicating, wether the Event was successfull or not.</param>
		/// <param name="response">Device response.</param>
		/// <param name="error">IO error.</param>
		protected void IOFinishedEvent(bool succeeded, string response, string error)
		{
			// The field is read twice without a local copy, so an unsubscribe between the check
			// and the call on another thread is not guarded against here.
			if (this.ioFinished != null)
				this.ioFinished(succeeded, response, error);
		}

		/// <summary>
		///     Fordert Parameter mit spezifizierter Id vom Modbusklienten an.
		/// </summary>
		/// <param name="ids">string array with parameter ids.</param>
		public abstract bool UploadRequest(string[] ids);

		/// <summary>
		///     Fordert Parameter mit spezifizierter Id vom Modbusklienten an.
		/// </summary>
		/// <param name="adresses">data array with parameter ids.</param>
		public abstract bool UploadRequest(int[,] adresses);

		/// <summary>
		///     Setzt Parameter mit spezifizierter Id vom Modbusklienten auf den Parameterservern.
		/// </summary>
		/// <param name="ids">string array with parameter ids.</param>
		public abstract bool DownloadRequest(string[] ids);

		/// <summary>
		///     Setzt Parameter mit spezifizierter Id vom Modbusklienten auf den Parameterservern.
		/// </summary>
		/// <param name="adresses">data array with parameter ids.</param>
		public abstract bool DownloadRequest(int[,] adresses);

		/// <summary>
		///     Requests to execute a specific function on the device.
		/// </summary>
		/// <param name="deviceAddress">Address of device.</param>
		/// <param name="functionCode">MODBUS data function code.</param>
		/// <param name="frame">Function argument.</param>
		/// <returns>A value indicating wether the presented function was executed successfully or not.</returns>
		public abstract bool ExecuteFunctionRequest(int deviceAddress, int functionCode, string frame);
    }
}
