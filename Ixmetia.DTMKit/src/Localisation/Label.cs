using System;
using System.Runtime.Serialization;

using Ixmetia.DTMKit.Remoting;
using Ixmetia.IDTMKitRemote.Kernel;


namespace Ixmetia.DTMKit.Localisation
{
	/// <summary>
	/// label info.
	/// </summary>
	public class Label : RemotingObject, IDTMKitRemote.Kernel.ILabel
	{
		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		/// <value>
		/// The text.
		/// </value>
		[DataMember]
		public String Text { get; set; }

		/// <summary>
		/// Gets or sets the help.
		/// </summary>
		/// <value>
		/// The help.
		/// </value>
		[DataMember]
		public String Help { get; set;}

		/// <summary>
		/// Gets or sets the hint.
		/// </summary>
		/// <value>
		/// The hint.
		/// </value>
		[DataMember]
		public String Hint { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="Label"/> class.
		/// </summary>
		/// <param name="_text">The text.</param>
		/// <param name="_help">The help.</param>
		public Label(string _text, string _help)
		{
			Text = new String(_text);
			Help = new String(_help);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Label"/> class.
		/// </summary>
		/// <param name="_text">The text.</param>
		/// <param name="_help">The help.</param>
		/// <param name="_hint">The hint.</param>
		public Label(string _text, string _help, string _hint)
		{
			Text = new String(_text);
			Help = new String(_help);
			Hint = new String(_hint);
		}

		/// <summary>
		/// Copies this instance.
		/// </summary>
		/// <returns></returns>
		public Label Copy()
		{
			Label copy = Hint == null ? new Label(Text.Value, Help.Value) : new Label(Text.Value, Help.Value, Hint.Value);
			foreach (string language in Text.Values.Keys)
				copy.Text.Add(language, Text.Values[language]);
			foreach (string language in Help.Values.Keys)
				copy.Help.Add(language, Help.Values[language]);
			if (Hint != null)
				foreach (string language in Hint.Values.Keys)
					copy.Hint.Add(language, Hint.Values[language]);
			return copy;
		}

		ILocalisationString ILabel.Help
		{
			get
			{
				return Help;
			}
		}

		ILocalisationString ILabel.Text
		{
			get
			{
				return Text;
			}
		}
	}
}
