/*
 * Checks the string, encoding, enum and edit-distance helpers from CommonUtils and WebUtils
 * against fixed inputs and expected outputs; only the encoding tests touch the disk, through
 * TempFile.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using CommonUtils;
using WebUtils;
using Xunit;

namespace Tests
{
    public class HelperTests
    {
        [Fact]
        public void FixEoLMakesEveryLineEndCrLf()
        {
            // "\n\r" between c and d counts as a single line end and becomes one CRLF, and null
            // comes back as null rather than throwing.
            Assert.Equal("a\r\nb\r\nc\r\nd", "a\nb\r\nc\n\rd".FixEoL());
            Assert.Null(((string)null).FixEoL());
        }

        [Fact]
        public void CountSubStringsCountsWithoutOverlap()
        {
            // Matches do not overlap: "aaaa" holds "aa" at 0 and 2, giving 2 rather than 3; the
            // true argument lets "AB" match "ab"; an empty pattern counts 0.
            Assert.Equal(2, "aaaa".CountSubStrings("aa"));
            Assert.Equal(2, "ABab".CountSubStrings("ab", true));
            Assert.Equal(1, "ABab".CountSubStrings("ab"));
            Assert.Equal(0, "ab".CountSubStrings(""));
        }

        [Fact]
        public void FindFirstMatchingGroupReturnsFirstMatchOrNull()
        {
            // Only the first match's named group is returned, "12" not "34"; no match and a
            // pattern that fails to parse both give null.
            Assert.Equal("12", "v12 v34".FindFirstMatchingGroup(@"v(?<n>\d+)", "n"));
            Assert.Null("none".FindFirstMatchingGroup(@"v(?<n>\d+)", "n"));
            Assert.Null("v1".FindFirstMatchingGroup(@"v(?<n>\d+", "n"));
        }

        [Theory]
        [InlineData(new byte[] { 0xef, 0xbb, 0xbf, 0x41 }, "utf-8")]
        [InlineData(new byte[] { 0xff, 0xfe, 0x41, 0 }, "utf-16")]
        [InlineData(new byte[] { 0xfe, 0xff, 0, 0x41 }, "utf-16BE")]
        [InlineData(new byte[] { 0xff, 0xfe, 0, 0 }, "utf-32")]
        [InlineData(new byte[] { 0, 0, 0xfe, 0xff }, "utf-32BE")]
        [InlineData(new byte[] { 0x2b, 0x2f, 0x76, 0x38 }, "utf-7")]
        [InlineData(new byte[] { 0x41, 0x42 }, "us-ascii")]
        public void GetFileEncodingReadsTheByteOrderMark(byte[] head, string expected)
        {
            // Each row writes its bytes to a temp file and compares the WebName found; the last
            // row is expected to give back the fallback passed in, ASCII.
            string path = TempFile.Write(head, ".txt");
            Assert.Equal(expected, EncodingEx.GetFileEncoding(path, Encoding.ASCII).WebName);
        }

        [Fact]
        public void GetFileEncodingFallsBackForMissingFile()
        {
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            // A file that does not exist yields the fallback, and without one Encoding.Default.
            Assert.Equal(Encoding.ASCII, EncodingEx.GetFileEncoding(missing, Encoding.ASCII));
            Assert.Equal(Encoding.Default, EncodingEx.GetFileEncoding(missing));
        }

        enum Sample
        {
            [Description("First one")]
            First,
            Second
        }

        [Fact]
        public void EnumToListUsesDescriptionOrName()
        {
            // Pairs come in declaration order, First with its Description text and Second, having
            // none, with its name; a type that is not an enum throws ApplicationException.
            var list = CommonUtils.EnumHelper.EnumToList<Sample>();
            Assert.Equal(new[] { Sample.First, Sample.Second }, list.Select(p => p.Key).ToArray());
            Assert.Equal(new[] { "First one", "Second" }, list.Select(p => p.Value));
            Assert.Throws<ApplicationException>(() => CommonUtils.EnumHelper.EnumToList<int>());
            // a value with no field of its own keeps its plain string
            Assert.Equal("5", CommonUtils.EnumHelper.GetDescription((Sample)5));
        }

        [Fact]
        public void LevenstheinCountsEdits()
        {
            // kitten to sitting needs two substitutions and one insertion, 3; against an empty
            // string the distance is the other string's length.
            Assert.Equal(3, Levensthein.LD("kitten", "sitting"));
            Assert.Equal(4, Levensthein.LD("", "abcd"));
            Assert.Equal(2, Levensthein.LD("ab", ""));
            // the cached larger table is reused for a smaller pair
            Assert.Equal(1, Levensthein.LD("ab", "ac"));
            Assert.Equal(0, Levensthein.LD("same", "same"));
        }
    }
}
