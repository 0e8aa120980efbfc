using System;
using System.Collections;
using System.Text;

namespace Ixmetia.DTMKit.DeviceDescription
{
    /// <summary>
    /// Utility class for FDT PackedString
    /// <para><i>Reference: FDT_2.0.3_Specification_Document [5.1.4.4]</i></para>
    /// </summary>
    /// <example>
    /// The following example shows how to use this class:
    /// 
    ///      //
    ///      // Convert a string to a packed hex string
    ///      //
    ///      public string ExampleConvertStringToPackedHexString()
    ///      {
    ///          String stringValue = "s1This is a test of a String96Bytes..abcdefghijklmnopqrstuvwxyz0123456789";
    ///          return PackedString.ConvertStringToPackedHexString(stringValue, 96);
    ///      }
    ///      
    ///      //
    ///      // Convert a packed string to a string
    ///      //
    ///      public string ExampleConvertPackedStringToString()
    ///      {
    ///          string[] packedStringArray = new[] {"BB8D1460", "91B20191", "BAB80D1C", "194179BA", "F8DA1C42", "44DB129D", "AF0C3CF5", "058B2D4F",
    ///                  "A2F552F0", "DF06C800", "07C2DCD2", "57C4E30C", "77C613B0", "23CD8DAA", "09D18C2C", "3525F23E", "9F53F47C", "B3022709",
    ///                  "30F2E8C6", "F4B1860A", "11B5F669", "90971A02", "1521CDD6", "A72211D2", "9E4298C7", "0A89A2BB", "7D5A2A4F", "13AE3F26",
    ///                  "BAA40168", "5E8BC294", "A120BA91", "41FD391B", "A4BBB945", "92C5A944", "92C2814B", "043CBCBC", "B61F3916", "4D53B16E"};
    ///          return PackedString.ConvertPackedStringToString(packedStringArray);
    ///      }
    ///
    /// </example>
    public class PackedString
    {


        /// <summary>
        /// Character encoding ISO-8859-1
        /// </summary>
        private static readonly Encoding IsoLatin1 = Encoding.GetEncoding(28591);

        /// <summary>
        /// Number of bits per packed character.
        /// </summary>
        public static readonly int PackedCharacterBitSize = 6;

        /// <summary>
        /// Maximum shift value for packed characters.
        /// <para>
        /// Since the number of packed characters in 3 bytes is 4 and the number
        /// of bits per character is 6, the largest packed character needs
        /// shifted by 18 to align with the least significant byte.
        /// </para>
        /// </summary>
        private static readonly int MaxPackedCharacterShift = 24 - PackedCharacterBitSize;

        /// <summary>
        /// Number of bits per byte
        /// </summary>
        public static readonly int BitsPerByte = 8;

        /// <summary>
        /// Number of bytes in a continuous block of memory holding {<see cref="CharacterCountPer3Bytes"/>} packed characters
        /// </summary>
        public static readonly int BytesCountPer4Characters = 3;

        /// <summary>
        /// Number of packed characters in {<see cref="BytesCountPer4Characters"/>} bytes
        /// </summary>
        public static readonly int CharacterCountPer3Bytes = 4;

        /// <summary>
        /// Valid packed string characters.
        /// </summary>
        public static readonly string ValidCharacters = "@ABCDEFGHIJKLMNOPQRSTUVWXYZ[]\\^_ !\"#$%&\'()*+,-./0123456789:;<=>?";

        /// <summary>
        /// Regular expression of valid packed string characters WITHIN SQUARE BRACKET CONTAINER.
        /// </summary>
        public static readonly string ValidCharactersRegEx = "^[@ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz[\\]\\\\^_ !\"#$%&'()*+,-./0123456789:;<=>?]*$";


        /// <summary>
        /// Converts a string value to a right padded PackedString
        /// </summary>
        /// <param name="stringValue">The string value to convert to PackedString format.</param>
        /// <param name="byteLength">The number of bytes that should be represented by the PackedString.</param>
        /// <exception cref="Exception">
        ///  - The string must contain between 0 and byteLength
        ///                           valid packed string characters (after the string value is converted to upper case).<br/>
        ///  - Unable to convert string to packedString<br/>
        /// </exception>
        public static string ConvertStringToPackedHexString(string stringValue, int byteLength)
        {
            // Upper-casing is required because only the low 6 bits of each byte are kept. 'a'
            // (0x61) would pack as 0x21 and read back as '!', while 'A' (0x41) packs as 0x01 and
            // reads back as 'A'.
            string valueSubstring = stringValue.ToUpper();

            // Number of 6-bit characters that fit in byteLength bytes. For example, 96 bytes gives
            // 96 * 4 / 3 = 128 characters. Integer division drops any remainder when byteLength is
            // not a multiple of 3.
            int maxNumberOfCharacters = (byteLength * CharacterCountPer3Bytes) / BytesCountPer4Characters;

            if ((byteLength % BytesCountPer4Characters) != 0)
            {
                throw new Exception("Unable to convert string to packedString: byteLength must be a multiple of 3.");
            }

            if (valueSubstring.Length > maxNumberOfCharacters)
            {
                throw new Exception("The string must contain between 0 and " + maxNumberOfCharacters + " valid packed string characters.");
            }

            // Pads only on the right and never shortens the input.
            while(valueSubstring.Length < maxNumberOfCharacters)
            { 
                valueSubstring += IsoLatin1.GetString( Util.String.SpaceCharacterByte );
            }
         
            string value = "";
            byte[] valueBytes = IsoLatin1.GetBytes(valueSubstring);

            // Each pass consumes 4 characters starting at i, so the padded byte array is read in
            // groups of four.
            for (int i = 0; i < valueBytes.Length; i += CharacterCountPer3Bytes)
            {
                byte[] tempBytes = Pack4CharactersInto3Bytes(valueBytes, i);
                value += Util.String.ConvertBytesToHexString(tempBytes);
            }

            return value;

        }

        /// <summary>
        ///  Packs 4 ASCII characters located within an array of bytes into 3      
        ///  bytes                                                         
        ///  <para>
        ///  Program Description:                                        
        ///  To pack characters every 4 bytes of the stringBytes array are
        ///  packed into 3 bytes according to the following packing       
        ///  scheme:                                                      
        ///  <pre>
        ///      | 0    7 | 0    7 | 0    7 | 0    7 |
        ///      | -------| -------| -------| -------|
        ///      | 00AAAAAA 00BBBBBB 00CCCCCC 00DDDDDD |
        ///      | 00111111 00222222 00333333 00444444 :(A, B, C, D)=4Char |
        ///                /           |            \
        ///            MSB     |             LSB
        ///             v      |              v
        ///            | 0    7 | 0    7 | 0    7 |
        ///            | -------| -------| -------|
        ///            | 11112222 22333333 44444444 | 3 bytes
        ///  </pre>
        /// </para>
        /// <para>
        /// <i>Reference: FDT Specification v2.0 [5.1.4.4]</i>
        /// </para>
        /// </summary>
        private static byte[] Pack4CharactersInto3Bytes(byte[] stringBytes, int pointer)
        {
            int[] packedCharacters = new int[CharacterCountPer3Bytes];
            int maskForLower6Bits = 0x3F; //binary 00111111

            for (int i = 0; i < CharacterCountPer3Bytes; i++)
            {
                // Only the low 6 bits of the ISO-8859-1 byte survive. For example, 'A' 0x41
                // becomes 0x01, space 0x20 stays 0x20, and '0' 0x30 stays 0x30.
                int packedChar = (stringBytes[i + pointer] & maskForLower6Bits);

                // The first character lands in bits 18-23, then 12-17, 6-11 and 0-5, so the four
                // values never overlap and the OR below just merges them.
                packedChar <<= (MaxPackedCharacterShift - (i * PackedCharacterBitSize));

                packedCharacters[i] = packedChar;
            }

            int packedString = 0;
            foreach (int packedChar in packedCharacters)
            {
                packedString |= packedChar;
            }

            // Only bits 0-23 can be set, so the top byte of the int is always zero and is the one
            // dropped. BitConverter follows machine byte order, which is low byte first on
            // little-endian hosts. For example, 0x00C2D3E4 gives {E4, D3, C2, 00}, which becomes
            // {C2, D3, E4} with the most significant byte first.
            return RemoveThe4thByte(BitConverter.GetBytes(packedString));
        }

        /// <summary>
        /// Removes the 4th byte of packed data and reverses
        /// the array to align in the little endian order
        /// </summary>
        /// <param name="packedStringBytes">Four byte array from an 32-bit int</param>
        /// <returns>3 byte array</returns>
        private static byte[] RemoveThe4thByte(byte[] packedStringBytes)
        {
            ArrayList alist = new ArrayList(packedStringBytes);
            // For a 4-byte array this removes one element at index 3, the last one.
            alist.RemoveRange(packedStringBytes.Length - packedStringBytes.Length / 4, packedStringBytes.Length / 4);
            alist.Reverse();
            packedStringBytes = (byte[])alist.ToArray(typeof(byte));

            return packedStringBytes;
        }

        /// <summary>
        /// Converts a packed string to a string.
        /// <para><i>Reference: FDT Specification v2.0 [5.1.4.4]</i></para>
        /// </summary>
        /// <param name="packedStringArray">The packed string to convert to a string.</param>
        /// <exception cref="Exception">
        /// Cannot unpack the given packedString, since the byte array for
        /// packedString is not a multiple of 3 (bytes) or is null.
        /// </exception>
        public static string ConvertPackedStringToString(string[] packedStringArray)
        {
            // The check counts array elements, not bytes. Each element is expected to carry 4
            // bytes of hex, so 3 elements give 12 bytes, which is exactly four 3-byte groups.
            if((packedStringArray.Length % 3) != 0){
                throw new Exception("Packed String size exception: The number of bytes of the given PackedString is not valid.\nThe number of bytes for a PackedString must be a multiple of 3.");
            }

            string result = "";
            byte[] packedBytes = Util.String.ConvertHexStringToBytes( Util.String.ConvertStringArrayToString(packedStringArray) );

            for (int i = 0; i < packedBytes.Length; i += BytesCountPer4Characters)
            {
                // Index 0 stays zero and becomes the top byte of the int, so the value never
                // exceeds 24 bits.
                byte[] tempArray = new byte[BytesCountPer4Characters + 1]; // 3 bytes packed into 4 byte array for int conversion
                for (int j = 0; j < BytesCountPer4Characters; j++)
                {
                    // The 3 packed bytes go into indexes 1-3, most significant first.
                    tempArray[j + 1] = packedBytes[j + i];
                }
                
                // After reversing, the bytes are least significant first, which is what
                // BitConverter.ToInt32 expects on a little-endian host. For example, {C2, D3, E4}
                // gives 0x00C2D3E4.
                Array.Reverse(tempArray);
                // packedCharacters is never negative because its top byte is zero.
                int packedCharacters = BitConverter.ToInt32(tempArray,0);
                for (int j = 0; j < CharacterCountPer3Bytes; j++)
                {
                    int shiftToLowerBits = MaxPackedCharacterShift - (j * PackedCharacterBitSize);
                    // The bits above the current character are still present after the shift and
                    // are removed by the 6-bit mask below.
                    int currentChar = (packedCharacters >> shiftToLowerBits);
                    byte appliedMask = 0x3F;  //6 bits
                    byte currentCharByte = Convert.ToByte((currentChar & appliedMask));
                    // AND with 32 (00100000) is because ASCII printable chars are between 64~95 (01000000~01011111),
                    // which is the same as Uppercase chars (65~90, 01000001~01011010).
                    // With uppercase and printables, the 2nd bit from the MSB is always 0. (e.g. for 91, 64; 10|010001, 10|000000;)
                    // With printables such as <space> (32; 00100000), the 2nd bit is always '1'. (32; 00|100000)
                    // Therefore by AND'ing and shifting by 1 we can leave the 2nd bit from MSB intact, when the bit is 1 (since '0'<<1 is 1)
                    // and make the 2nd bit '1' when the pre-shifted bit was 0. (e.g. 00(4)> 00000000 { 01: 00000001=0; 00: 00000000=32;})
                    // Therefore converting e.g. '4' to '{', '!'(0x21;0100001) or '\'(0x5c; 01011100). and space(0x20) will remain '0x20' or space.
                    byte tempByte = (byte)((~(currentCharByte & 32) & 32)<<1);  
                    // Bit 6 is cleared first so that the OR below alone decides whether 64 is
                    // added.
                    byte maskOutBit6 = 0xBF; //10111111 mask for masking out the 2nd bit in the current byte
                    currentCharByte &= maskOutBit6;
                    // If bit 5 was 0, 64 is added. For example, 0x01 becomes 0x41 'A' and 0x10
                    // becomes 0x50 'P'. If bit 5 was 1, the value is kept: 0x20 stays space and
                    // 0x30 stays '0'.
                    currentCharByte = (byte)(currentCharByte | tempByte);
                    byte maskOutMsb = 0x7F; //01111111 mask for removing MSB bit that will be 0 for printable chars [32;00100000~91;01011111]<- No other values will be allowed. it will be trimmed.
                    currentCharByte &= maskOutMsb;
                    // Every 3 bytes yield 4 characters, so the result length is 4/3 of the byte
                    // count, including any padding spaces.
                    result += IsoLatin1.GetString(new byte[] { currentCharByte });
                }
            }
            return result;
        }

        /// <summary>
        /// Computes sizeInBytes from stringValue
        /// </summary>
        /// <param name="value">The string value used to compute sizeInBytes</param>
        /// <returns>The number of bytes in value</returns>
        public static int GetSizeInBytes(string value)
        {
            string valueSubstring = value;
            // Pads to the next multiple of 4 characters, because packing works on whole groups of
            // 4. An empty string stays empty and gives 0.
            while (valueSubstring.Length % CharacterCountPer3Bytes != 0)
            {
                valueSubstring = valueSubstring + IsoLatin1.GetString(Util.String.SpaceCharacterByte) ;
            }

            // Each character takes 6 bits. For example, "ABCDE" pads to 8 characters, and 8 * 6 /
            // 8 = 6 bytes. Because the length is a multiple of 4, the product is always divisible
            // by 8.
            return (valueSubstring.Length * PackedCharacterBitSize / BitsPerByte);
        }
    }
}
