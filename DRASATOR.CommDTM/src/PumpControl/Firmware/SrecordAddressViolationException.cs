using System;
using System.Text;
using DRASATOR.CommDTM.Firmware;
using DRASATOR.DTMLib;
using Ixmetia.Common.Localization;

namespace DRASATOR.CommDTM.PumpControl.Firmware
{
		/// <summary>
		/// Exception-Definition für den Fall, dass die Adresse(n) einer <see cref="SRecord"/> unzulässig sind.
		/// </summary>
		public class SrecordAddressViolationException : Exception
		{
				/// <summary>
				/// Konstruktor.
				/// </summary>
				public SrecordAddressViolationException() : base()
				{ }

				/// <summary>
				/// Konstruktor.
				/// </summary>
				/// <remarks><see cref="Exception"/></remarks>
				public SrecordAddressViolationException(string message) : base(message)
				{ }

				/// <summary>
				/// Konstruktor.
				/// </summary>
				/// <remarks><see cref="Exception"/></remarks>
				public SrecordAddressViolationException(string message, Exception innerException) : base(message, innerException)
				{ }

				/// <summary>
				/// Erzeugt einen einheitlichen Meldungstext für <see cref="SrecordAddressViolationException"/>.
				/// </summary>
				/// <param name="localization">Die Sprachressource.</param>
				/// <param name="srecord">Die S-Record-Daten.</param>
				/// <param name="processorBaseAddress">Die Basisadresse des Prozessorbereichs.</param>
				public static string CreateMessage(ILocalizationManager localization, SRecord srecord, uint processorBaseAddress)
				{
						// Every part is appended with AppendLine, so the finished text always ends
						// with a line break.
						var message = new StringBuilder();

						message.AppendLine(localization.GetResString(Config.DefaultResource + "ERR_TEXT_SRECORD_ADDRESS_VIOALATION"));

						// With a null record only the headline is returned, so the processor base
						// address is left out as well, even though it does not come from the
						// record.
						if (srecord != null)
						{
								// The resource text needs a {0} placeholder. Addresses are shown
								// as lowercase hex without a prefix, for example 6656 becomes
								// "1a00".
								message.AppendLine(string.Format(localization.GetResString(Config.DefaultResource + "ERR_TEXT_BUFFER_VIOALATION_PROCESSOR_BASE_ADDRESS"), processorBaseAddress.ToString("x")));
								message.AppendLine(localization.GetResString(Config.DefaultResource + "ERR_TEXT_FW_DOWNLOAD_SRECORD_ADDRESS") + ": " + srecord.Address.ToString("x"));
								message.AppendLine(localization.GetResString(Config.DefaultResource + "ERR_TEXT_FW_DOWNLOAD_SRECORD_LINE_NUMBER") + ": " + srecord.LineNumberInMhxFile.ToString());
						}

						return message.ToString();
				}
		}
}
