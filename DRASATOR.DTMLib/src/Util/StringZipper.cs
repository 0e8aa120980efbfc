using ICSharpCode.SharpZipLib.BZip2;
using System;
using System.IO;
using System.Text;

namespace DRASATOR.DTMLib.Util
{
    /// <summary>
    /// This class helps others to convert a string into a zipped string what contains just letters.
    /// This technology is useful, if you want to save space on construction plans.
    /// </summary>
    public class StringZipper
    {
        /// <summary>
        /// Zips the content made with bzip2. This method encodes also the return value to base64 to avoid special characters.</summary>
        /// <param name="content">The content to zip.</param>
        /// <param name="encoding">The encoding of the string.</param>
        /// <returns>The content zipped and encoded with base64.</returns>
        public static string ZipString(string content, Encoding encoding)
        {
            MemoryStream ms = new MemoryStream();
            Stream memoryZipStream = new BZip2OutputStream(ms);

            byte[] byteArrayForCodePage = encoding.GetBytes(content);
            memoryZipStream.Write(byteArrayForCodePage, 0, byteArrayForCodePage.Length);

            // Closing the BZip2 stream flushes the final block; ms.ToArray still works after the
            // underlying stream is closed.
            memoryZipStream.Close();
            return Convert.ToBase64String(ms.ToArray());
        }

        /// <summary>
        /// Unzips the string zippedContent using bzip2 and encoding. </summary>
        /// <param name="zippedContent">The zipped string.</param>
        /// <param name="encoding">The encoding of the string.</param>
        /// <returns>The unzipped string.</returns>
        public static string UnzipString(string zippedContent, Encoding encoding)
        {
            // Invalid Base64 input throws a FormatException before decompression starts.
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(zippedContent));
            Stream unzipMemoryStream = new BZip2InputStream(ms);

            MemoryStream output = new MemoryStream();
            byte[] buffer = new byte[2048];
            int read;
            while ((read = unzipMemoryStream.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
            }
            unzipMemoryStream.Close();
            ms.Close();

            // The encoding must be the same one used for ZipString, otherwise the text decodes
            // incorrectly.
            return encoding.GetString(output.ToArray());
        }
    }
}
