using System;
using System.Text;

namespace Ixmetia.DTMKit.Util
{
	/// <summary>
	/// This Class provides static methods for string handling.
	/// </summary>
	public class String
	{
		private String()
		{
		}

		/// <summary>
		/// The SpaceCharacter as byte
		/// </summary>
		public static readonly byte[] SpaceCharacterByte = new byte[] {0x20};

		/// <summary>
		/// The SpaceCharacter as string
		/// </summary>
		public static readonly string SpaceCharacterString = " ";

		/// <summary>
		/// Convert the given string array into a single string.
		/// </summary>
		/// <param name="stringArray">The string array to concatenate; an empty string is returned if it is null.</param>
		/// <returns>A single string</returns>
		public static string ConvertStringArrayToString(string[] stringArray)
		{
			string returnString = "";
			if(stringArray == null)
			{
				return returnString;
			}
			// Concatenates with no separator, e.g. {"ab","c"} gives "abc".
			foreach(string s in stringArray)
			{
				returnString += s;
			}
			return returnString;
		}

		/// <summary>
		/// Convert a hex string to an ISO Latin1 encoded string.
		/// </summary>
		/// <param name="hexString">The hex string that may not be null and its length must be a multiple of 2.</param>
		/// <returns>A string in ISO Latin1 encoded string.</returns>
		public static string ConvertHexStringToIsoLatin1(string hexString)
		{
			// Null input throws before this check.
			if (hexString.Length % 2 != 0)
			{
				throw new Exception(string.Format("The given hex string '{0}' has no valid format in order to convert it into a string.\nThe length of the hex string is not an even number.", hexString));
			}
			byte[] bytes;
			int indexByte = 0;
			bytes = new byte[hexString.Length / 2];
			for(int indexHexString = 0;indexHexString <= hexString.Length - 2; indexHexString += 2)
			{
				// Each pair becomes one byte, e.g. "41" gives 0x41; a non-hex pair throws
				// FormatException.
				bytes[indexByte] = (byte)Convert.ToChar(Int32.Parse(hexString.Substring(indexHexString, 2), System.Globalization.NumberStyles.HexNumber));
				indexByte ++;
			}
			// Latin-1 maps every byte to one character, so the result has exactly half the hex
			// length.
			return Encoding.IsoLatin1.GetString(bytes);
		}

		/// <summary>
		/// Convert a hex string into a byte array. 
		/// </summary>
		/// <param name="hexString">A hex string whose length must be an even number.</param>
		/// <returns>A byte array.</returns>
		public static byte[] ConvertHexStringToBytes(string hexString)
		{
			if (hexString.Length % 2 != 0)
			{
				throw new Exception(string.Format("The given hex string '{0}' has no valid format.\nThe length of the hex string is not an even number.", hexString));
			}
			byte[] bytes = new byte[hexString.Length / 2];
			
			int indexByte = 0;
			for(int indexHexString = 0;indexHexString <= hexString.Length - 2; indexHexString += 2)
			{
				// Accepts upper or lower case; "0aFF" gives {0x0A, 0xFF}.
				bytes[indexByte] = byte.Parse(hexString.Substring(indexHexString, 2), System.Globalization.NumberStyles.HexNumber);
				indexByte ++;
			}
			return bytes;
		}
		/// <summary>
		/// Creates a hex string in lower case with two letters per byte.
		/// </summary>
		/// <param name="bytes">The bytes that will be converted into a hex string. </param>
		/// <returns>A hex string for the given byte array.</returns>
		public static string ConvertBytesToHexString(byte[] bytes)
		{
			string hexStr = "";
			foreach (byte data in bytes)
			{
				hexStr += string.Format("{0:x2}", data);	// lower case hex with two letters per byte.
			}
			return hexStr;
		}
	}
}
