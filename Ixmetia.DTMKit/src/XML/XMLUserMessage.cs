/*
 * Holds a user message (type, buttons, default, title and text lines) and renders it as an
 * FDTUserMessage document through XML. When the frame's reply is loaded, OnLoaded reads the chosen
 * button back into ResultMessage. Callers set the properties or add lines to TextLines before
 * reading XML, and read ResultMessage only after the reply has been loaded.
 */
using System;
using System.Text;
using System.Xml;
using System.Collections;

using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Trace;

namespace Ixmetia.DTMKit.XML
{
	/// <summary>
	/// Summary description for XMLUserMessage.
	/// </summary>
	public class XMLUserMessage : DocumentHandler
	{
		public XMLUserMessage(Manager manager) : base (manager)
		{
		}

		/// <summary>
		/// The single text becomes the first entry of TextLines; more lines can be added through
		/// that list afterwards.
		/// </summary>
		public XMLUserMessage(Manager manager, MessageButtonsEnum messageButtons, MessageDefaultEnum messageDefault, MessageTypesEnum messageType, string title, string text) : base (manager)
		{
			mMessageButtons = messageButtons;
			mMessageDefault = messageDefault;
			mMessageType = messageType;
			mTitle = title;
			// mTextLines already exists here because its field initializer runs before any
			// constructor body.
			mTextLines.Add(text);
		}

		#region DocumentHandler Members

		protected override string[] Schemas
		{
			get
			{
				return new string[] {"FDTUserMessageSchema", "FDTDataTypesSchema"};
			}
		}

		#endregion

		private MessageTypesEnum mMessageType;
		private MessageButtonsEnum mMessageButtons;
		private MessageDefaultEnum mMessageDefault;
		private string mTitle;
		/// <summary>
		/// Stays nobutton until a loaded reply sets it, and also stays so when parsing the reply
		/// fails.
		/// </summary>
		private ResultMessageEnum mResultMessage = ResultMessageEnum.nobutton;
		private ResultStatusEnum mResultStatus = ResultStatusEnum.ok;
		private ArrayList mTextLines = new ArrayList();

		public MessageTypesEnum MessageType 
		{
			get 
			{
				return mMessageType;
			}
			set 
			{
				mMessageType = value;
			}
		}

		public MessageButtonsEnum MessageButtons 
		{
			get 
			{
				return mMessageButtons;
			}
			set 
			{
				mMessageButtons = value;
			}
		}

		public MessageDefaultEnum MessageDefault 
		{
			get 
			{
				return mMessageDefault;
			}
			set 
			{
				mMessageDefault = value;
			}
		}

		public string Title 
		{
			get 
			{
				return mTitle;
			}
			set 
			{
				mTitle = value;
			}
		}

		public ResultMessageEnum ResultMessage
		{
			get 
			{
				return mResultMessage;
			}
		}

		public ResultStatusEnum ResultStatus
		{
			get 
			{
				return mResultStatus;
			}
		}

		/// <summary>
		/// Returns the live list, so lines added by callers appear in the next XML output.
		/// </summary>
		public ArrayList TextLines 
		{
			get 
			{
				return mTextLines;
			}
		}

		private string ToXML()
		{
			StringBuilder sb = new StringBuilder();

			// Unlike XMLDTMInitSchema, no XML declaration is written before the root element.
			sb.Append("<FDT xmlns=\"x-schema:FDTUserMessageSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">");
			sb.Append("<FDTUserMessage ");
			// Enum values are written by member name via ToString.
			sb.Append("messageType=\"" + mMessageType.ToString() + "\" ");
			sb.Append("messageButtons=\"" + mMessageButtons.ToString() + "\" ");
			sb.Append("messageDefault=\"" + mMessageDefault.ToString() + "\" ");
			sb.Append("title=\"");
			Util.AddString(sb, mTitle);
			sb.Append("\"> ");
			
			foreach(string str in TextLines)
			{
				sb.Append("<TextLine fdt:string=\"");
				// Each line becomes one TextLine element, written in the order the lines were
				// added.
				Util.AddString(sb, str.ToString());
				sb.Append("\"/>");
			}
			
			sb.Append("</FDTUserMessage>");
			sb.Append("</FDT>");
			return sb.ToString();
		}

		public override string XML
		{
			get
			{
				return ToXML();
			}
		}

		/// <summary>
		/// Enum.Parse is case-sensitive and accepts a member name or number. A missing attribute or
		/// unknown value is logged to the error logger with an empty message and leaves
		/// mResultMessage at its previous value.
		/// </summary>
		protected override void OnLoaded()
		{		
			try
			{
				XmlNodeList user = this.Document.GetElementsByTagName("FDTUserMessage");
				if (user.Count > 0) 
				{
					XmlNode node = user[0];
					mResultMessage = (ResultMessageEnum)Enum.Parse(typeof(ResultMessageEnum), node.Attributes.GetNamedItem("resultMessage").Value);
				}
			}
			catch(Exception ex)
			{
				KitLogger.GetErrorLogger().Error(String.Empty, ex);
			}
		}
	}
}
