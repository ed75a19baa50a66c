/*
 * Guesses a file's text encoding from a byte-order mark in its first five bytes, testing UTF-8,
 * UTF-32 little-endian, UTF-16 little-endian, UTF-16 big-endian, UTF-32 big-endian and UTF-7
 * signatures in that order. With no match, or when the file cannot be opened or read, it returns
 * the fallback, or Encoding.Default when none is given.
 */
using System.IO;
using System.Text;

namespace CommonUtils
{
    public static class EncodingEx
    {
        public static Encoding GetFileEncoding(string srcFile, Encoding fallbackEncoder = null)
        {
            Encoding encoding = fallbackEncoder == null ? Encoding.Default : fallbackEncoder;
            try
            {
                byte[] buffer = new byte[5];
                using (FileStream file = new FileStream(srcFile, FileMode.Open, FileAccess.Read))
                    file.Read(buffer, 0, 5);

                // UTF-32 little-endian has to be tested before UTF-16 little-endian, since its
                // mark FF FE 00 00 also begins with FF FE.
                if (buffer[0] == 0xef && buffer[1] == 0xbb && buffer[2] == 0xbf)
                    encoding = Encoding.UTF8;
                else if (buffer[0] == 0xff && buffer[1] == 0xfe && buffer[2] == 0 && buffer[3] == 0)
                    encoding = Encoding.UTF32;
                else if (buffer[0] == 0xff && buffer[1] == 0xfe)
                    encoding = Encoding.Unicode;
                else if (buffer[0] == 0xfe && buffer[1] == 0xff)
                    encoding = Encoding.BigEndianUnicode;
                else if (buffer[0] == 0 && buffer[1] == 0 && buffer[2] == 0xfe && buffer[3] == 0xff)
                    encoding = new UTF32Encoding(true, true);
                else if (buffer[0] == 0x2b && buffer[1] == 0x2f && buffer[2] == 0x76)
                    encoding = Encoding.UTF7;
            }
            catch
            { }

            return encoding;
        }
    }
}
