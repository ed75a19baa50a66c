/*
 * Runs the .srt and .sub readers on small temp files and checks the text they return. Line ends
 * come back as CRLF and srt timings as "-->" without spaces. An opening and a closing credit
 * carrying Site are added, with the other entries renumbered, and nothing is added when Site
 * already appears. TempFile, used by other test classes too, writes each input under a fresh GUID
 * name in the temp folder.
 */
using System;
using System.IO;
using System.Text;
using CommonUtils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The .srt and .sub plug-ins, reached through MEFController as the program reaches them.
    /// </summary>
    public class PlugInImportTests
    {
        /// <summary>
        /// The text every credit carries, matched exactly in the expected outputs.
        /// </summary>
        const string Site = "LanguageTranslator.codeplex.com";

        internal static string Import(string pattern, string content, string ext)
        {
            string path = TempFile.Write(content, ext);
            Encoding enc;
            // The controller is indexed by file pattern; path goes by ref as GetAllTextFromFile
            // requires, and the encoding it finds is discarded.
            return MEFController.PlugInImportController[pattern].Value.GetAllTextFromFile(ref path, out enc);
        }

        [Fact]
        public void SrtImportAddsCreditsAndRenumbers()
        {
            // With the first subtitle at 20 s the opening credit spans 4 s to 16 s as number 1,
            // pushing Hello to 2 and World to 3; World ends at 27 s, so the closing credit runs 29
            // s to 39 s as number 4.
            string text = Import("*.srt", "1\n00:00:20,000 --> 00:00:22,000\nHello\n\n2\n00:00:25,000 --> 00:00:27,000\nWorld\n", ".srt");
            Assert.StartsWith("1\r\n00:00:04,000-->00:00:16,000\r\n" + Site + "\r\n\r\n2\r\n00:00:20,000-->00:00:22,000\r\nHello", text);
            Assert.Contains("3\r\n00:00:25,000-->00:00:27,000\r\nWorld", text);
            Assert.EndsWith("4\r\n00:00:29,000-->00:00:39,000\r\nwww." + Site + "\r\n\r\n", text);
        }

        [Fact]
        public void SubImportAddsCredits()
        {
            // Same pattern in frames: the first entry at frame 500 puts the opening credit at 100
            // to 400, and the last one ending at 1000 puts the closing credit at 1100 to 2100.
            string text = Import("*.sub", "{500}{600}Hello|there\n{900}{1000}World\n", ".sub");
            Assert.Equal("{100}{400}" + Site + "\r\n{500}{600}Hello|there\r\n{900}{1000}World\r\n{1100}{2100}www." + Site + "\r\n", text);
        }

        [Fact]
        public void SrtCreditTimesFollowTheFirstSubtitle()
        {
            // first subtitle at 60 s: the credit covers a third to two thirds of the gap
            string text = Import("*.srt", "1\n00:01:00,000 --> 00:01:02,000\nHello\n", ".srt");
            Assert.StartsWith("1\r\n00:00:20,000-->00:00:40,000\r\n" + Site, text);
        }

        [Fact]
        public void SubCreditFramesFollowTheFirstSubtitle()
        {
            // With the first entry at frame 900 the credit spans 300 to 600, a third to two thirds
            // as in the srt case.
            string text = Import("*.sub", "{900}{1000}Hello\n", ".sub");
            Assert.StartsWith("{300}{600}" + Site, text);
        }

        [Fact]
        public void SrtLeadingZeroFragmentIsStripped()
        {
            // The entry numbered 0 is dropped with its text, so the output starts with the new
            // entry 1 at 4 s, just as when it was absent.
            string text = Import("*.srt", "0\n00:00:01,000 --> 00:00:02,000\nold credit\n\n1\n00:00:20,000 --> 00:00:22,000\nHello\n", ".srt");
            Assert.DoesNotContain("old credit", text);
            Assert.StartsWith("1\r\n00:00:04,000-->00:00:16,000\r\n" + Site, text);
        }

        [Fact]
        public void SiteAlreadyPresentIsNotAddedAgain()
        {
            // The line holding Site comes back as Site alone; no credit is added and nothing is
            // renumbered.
            string srt = Import("*.srt", "1\n00:00:20,000 --> 00:00:22,000\nby " + Site + "\n\n2\n00:00:25,000 --> 00:00:27,000\nWorld\n", ".srt");
            Assert.Equal("1\r\n00:00:20,000-->00:00:22,000\r\n" + Site + "\r\n\r\n2\r\n00:00:25,000-->00:00:27,000\r\nWorld\r\n\r\n", srt);
            string sub = Import("*.sub", "{500}{600}" + Site + "\n{900}{1000}World\n", ".sub");
            Assert.Equal("{500}{600}" + Site + "\r\n{900}{1000}World\r\n", sub);
        }

        [Theory]
        [InlineData("*.srt")]
        [InlineData("*.sub")]
        public void EmptyNameAndMissingFileAreRejected(string pattern)
        {
            var reader = MEFController.PlugInImportController[pattern].Value;
            Encoding enc;
            string empty = "";
            // Both readers reject an empty name with ArgumentException, and a missing file too,
            // with "is not found" in the message.
            Assert.Throws<ArgumentException>(() => reader.GetAllTextFromFile(ref empty, out enc));
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".srt");
            var ex = Assert.Throws<ArgumentException>(() => reader.GetAllTextFromFile(ref missing, out enc));
            Assert.Contains("is not found", ex.Message);
        }
    }

    /// <summary>
    /// Files are left in the temp folder; the GUID name keeps each call from touching another
    /// call's file.
    /// </summary>
    internal static class TempFile
    {
        internal static string Write(string content, string ext)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ext);
            File.WriteAllText(path, content);
            return path;
        }

        internal static string Write(byte[] content, string ext)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ext);
            File.WriteAllBytes(path, content);
            return path;
        }
    }
}
