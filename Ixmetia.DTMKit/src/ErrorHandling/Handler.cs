/*
 * Static entry point that routes errors and failed assertions to one shared, replaceable
 * ErrorStrategy, a message box by default; setting Strategy to null silences all reporting.
 */
using System;

namespace Ixmetia.DTMKit.ErrorHandling
{
	public class Handler
	{
		public static void Assert ( bool assertment, string message )
		{
			if ( ! assertment )
				Error ( ErrorNumber.Assertment, message );
		}

		public static void Error ( ErrorNumber _nr, string _msg )
		{
			Error ( _nr, _msg, null );
		}

		public static void Error(ErrorNumber _nr, string _msg, Exception _ex)
		{
            string info = "";

            if (Strategy != null)
            {
                // The caller's message travels in the strategy's info slot, and an empty string
                // goes in the message slot.
                Strategy.Error(_nr, info, _msg, _ex);
            }
			
		}

		private static ErrorStrategy mHandler = new MessageBoxErrorStrategy();
		public static ErrorStrategy Strategy   
		{
			get { return mHandler; }
			set { mHandler = value; }
		}
	}
}
