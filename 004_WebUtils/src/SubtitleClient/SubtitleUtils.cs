using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;

namespace SubtitleClient
{
    public static class SubtitleUtils
    {
        /// <summary>
        /// The language map, LanguageMap.txt beside this library: one language a line, its
        /// description, three-letter and two-letter code separated by tabs.
        /// </summary>
        public static List<langMap> LoadLanguageMap()
        {
            string file = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "LanguageMap.txt");
            return File.ReadAllLines(file, Encoding.UTF8)
                .Select(line => line.Split('\t'))
                .Where(parts => parts.Length == 3)
                .Select(parts => new langMap { description = parts[0], threeLetter = parts[1], twoLetter = parts[2] })
                .ToList();
        }

        public static string[] GetFileList(string folder, string filter, SearchOption recurse)
        {
            return Directory.GetFiles(folder, filter, recurse);
        }

        /// <summary>
        /// The movie hash of the subtitle server's protocol: the file size plus the 64-bit
        /// little-endian words of the first and the last 64 KiB, as 8 big-endian bytes.
        /// </summary>
        public static byte[] ComputeHash(string filename)
        {
            const int chunk = 65536;
            using (FileStream stream = File.OpenRead(filename))
            {
                ulong hash = (ulong)stream.Length;
                byte[] buffer = new byte[chunk];
                foreach (long start in new[] { 0L, Math.Max(0L, stream.Length - chunk) })
                {
                    stream.Position = start;
                    Array.Clear(buffer, 0, chunk);
                    int read = 0, n;
                    while (read < chunk && (n = stream.Read(buffer, read, chunk - read)) > 0)
                        read += n;
                    for (int i = 0; i + 8 <= read; i += 8)
                        hash = unchecked(hash + BitConverter.ToUInt64(buffer, i));
                }
                byte[] result = BitConverter.GetBytes(hash);
                Array.Reverse(result);
                return result;
            }
        }

        public static string HashToString(byte[] hash)
        {
            return string.Concat(hash.Select(b => b.ToString("x2")));
        }

        /// <summary>
        /// The subtitle file from the server's base64 of its gzipped bytes.
        /// </summary>
        public static byte[] UnzipSubtitle(string data)
        {
            using (var zipped = new GZipStream(new MemoryStream(Convert.FromBase64String(data)), CompressionMode.Decompress))
            using (var plain = new MemoryStream())
            {
                zipped.CopyTo(plain);
                return plain.ToArray();
            }
        }
    }
}
