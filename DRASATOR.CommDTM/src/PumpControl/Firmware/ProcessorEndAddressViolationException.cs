using System;
using System.Text;
using DRASATOR.CommDTM.Firmware;
using DRASATOR.DTMLib;
using Ixmetia.Common.Localization;

namespace DRASATOR.CommDTM.PumpControl.Firmware
{
    /// <summary>
		/// Exception-Definition für den Fall, dass die Endadresse(n) eines Prozessorbereichs auf einer <see cref="SRecord"/> überschritten wird.
		/// </summary>
		public class ProcessorEndAddressViolationException : Exception
		{
				/// <summary>
				/// Konstruktor.
				/// </summary>
				public ProcessorEndAddressViolationException() : base()
				{ }

				/// <summary>
				/// Konstruktor.
				/// </summary>
				/// <remarks><see cref="Exception"/></remarks>
				public ProcessorEndAddressViolationException(string message) : base(message)
				{ }

				/// <summary>
				/// Konstruktor.
				/// </summary>
				/// <remarks><see cref="Exception"/></remarks>
				public ProcessorEndAddressViolationException(string message, Exception innerException) : base(message, innerException)
				{ }

				/// <summary>
				/// Erzeugt einen einheitlichen Meldungstext für <see cref="ProcessorEndAddressViolationException"/>
				/// </summary>
				/// <param name="localization">Die Sprachressource.</param>
				/// <param name="srecord">Die Daten des Srecords</param>
				/// <param name="message">Die Meldung</param>
				public static string CreateMessage(ILocalizationManager localization, SRecord srecord, string message)
				{
						// The caller's text comes first. A null message gives an empty builder,
						// and with a null record the message is returned unchanged.
						var newMessage = new StringBuilder(message);

						if (srecord != null)
						{
								// This starts the record details on a new line, because the
								// caller's text may not end with a line break. If it already does,
								// a blank line appears here.
								newMessage.AppendLine();
								newMessage.AppendLine(localization.GetResString(Config.DefaultResource + "ERR_TEXT_FW_DOWNLOAD_SRECORD_ADDRESS") + ": " + srecord.Address.ToString("x"));
								// Unlike the address violation text, this message also shows the
								// record's data.
								newMessage.AppendLine(localization.GetResString(Config.DefaultResource + "ERR_TEXT_FW_DOWNLOAD_SRECORD_DATA") + ": " + srecord.DataAsString);
								newMessage.AppendLine(localization.GetResString(Config.DefaultResource + "ERR_TEXT_FW_DOWNLOAD_SRECORD_LINE_NUMBER") + ": " + srecord.LineNumberInMhxFile.ToString());
						}

						return newMessage.ToString();
				}
		}
}
