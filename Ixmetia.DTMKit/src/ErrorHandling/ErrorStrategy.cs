/*
 * Reports kit errors through a replaceable strategy object; the message-box strategy joins the
 * error number, optional message, optional extra info and optional exception into one text and
 * shows it in a modal dialog.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace Ixmetia.DTMKit.ErrorHandling
{
	public abstract class ErrorStrategy
	{
		public abstract void Error(ErrorNumber _nr, string _msg, string _info, Exception ex);

	}

	public class MessageBoxErrorStrategy : ErrorStrategy
	{

		public override void Error(ErrorNumber _nr, string _msg, string _info, Exception _ex)
		{
			StringBuilder text = new StringBuilder();

			// Null parts are skipped, so Error(Assertment, null, null, null) shows only
			// Error(Assertment).
			text.Append("Error("+_nr.ToString()+")");
			if ( _msg != null )
				text.Append(" "+_msg);
			if ( _info != null )
				text.Append(" "+_info);
			if ( _ex != null )
			{
				text.Append("\r\nException=" + _ex.Message );
                text.Append("\r\n\t" + _ex.StackTrace);
			}
			MessageBox.Show( text.ToString() );
		}

	}

	public class KitException : Exception
	{
		public KitException  (string _s) : base (_s)
		{}

		public KitException  (string _s, Exception _inner) : base (_s, _inner)
		{}
	}
}
