/*
 * Checks SubtitleClient's XmlRpcSerializer in both directions. Request turns a method name and a
 * parameter array into request XML, writing strings, arrays and class instances as structs.
 * Response parses a methodResponse into the requested type, or raises a fault. Answer wraps a
 * single value in the response envelope, so each test supplies only the value part. Both
 * directions apply one member rule: a null or absent member is accepted only when marked Ignore,
 * and otherwise XmlRpcMappingException is thrown.
 */
using System;
using System.Collections;
using CookComputing.XmlRpc;
using SubtitleClient;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The XML-RPC replacement's request writing and answer reading.
    /// </summary>
    public class XmlRpcTests
    {
        /// <summary>
        /// Plain concatenation does no escaping, so value must already be well-formed markup.
        /// </summary>
        static string Answer(string value)
        {
            return "<?xml version=\"1.0\"?><methodResponse><params><param><value>" + value + "</value></param></params></methodResponse>";
        }

        [Fact]
        public void RequestWritesStringsArraysAndStructs()
        {
            // Three parameters: a string, an array holding one lMovieInfo, and a string array.
            string xml = XmlRpcSerializer.Request("SearchSubtitles", new object[] { "tok", new[] { new lMovieInfo { moviehash = "ab", moviebytesize = "12" } }, new[] { "x", "y" } });
            Assert.Contains("<methodName>SearchSubtitles</methodName>", xml);
            Assert.Contains("<value><string>tok</string></value>", xml);
            // Class fields become struct members under their declared names, each value typed as
            // string.
            Assert.Contains("<member><name>moviehash</name><value><string>ab</string></value></member>", xml);
            // null members marked Ignore are left out
            Assert.DoesNotContain("imdbid", xml);
            Assert.DoesNotContain("sublanguageid", xml);
            // Arrays are written as array/data, with one value element per item.
            Assert.Contains("<array><data><value><string>x</string></value><value><string>y</string></value></data></array>", xml);
        }

        [Fact]
        public void RequestRejectsANullMemberNotMarkedIgnore()
        {
            // This is the same class with moviebytesize left null. imdbid and sublanguageid were
            // also null in the request above and were accepted, so this member is the one that
            // makes Request throw.
            Assert.Throws<XmlRpcMappingException>(() => XmlRpcSerializer.Request("SearchSubtitles", new object[] { new lMovieInfo { moviehash = "ab" } }));
        }

        [Fact]
        public void AnswersAreReadIntoStructsAndScalars()
        {
            // When object is requested, a struct comes back as an XmlRpcStruct, a Hashtable keyed
            // by member name.
            var login = (Hashtable)XmlRpcSerializer.Response(Answer("<struct><member><name>token</name><value><string>t1</string></value></member><member><name>seconds</name><value><double>0.5</double></value></member><member><name>n</name><value><i4>7</i4></value></member><member><name>raw</name><value>plain</value></member></struct>"), typeof(object));
            Assert.IsType<XmlRpcStruct>(login);
            Assert.Equal("t1", login["token"]);
            Assert.Equal(0.5, login["seconds"]);
            // An i4 reads as int and a double as double, while a value with no type element reads
            // as a string.
            Assert.Equal(7, login["n"]);
            Assert.Equal("plain", login["raw"]);
            // base64 content is decoded into a byte array.
            Assert.Equal(new byte[] { 1, 2 }, XmlRpcSerializer.Response(Answer("<base64>AQI=</base64>"), typeof(byte[])));
            // Array items may be typed or untyped strings, and both fill a string[].
            Assert.Equal(new[] { "a", "b" }, XmlRpcSerializer.Response(Answer("<array><data><value>a</value><value><string>b</string></value></data></array>"), typeof(string[])));
        }

        [Fact]
        public void AnswersAreReadIntoTypedClasses()
        {
            string info = "<struct><member><name>MovieHash</name><value>h</value></member><member><name>ISO639</name><value>en</value></member><member><name>SubFormat</name><value>srt</value></member><member><name>IDSubtitleFile</name><value><i4>12</i4></value></member></struct>";
            // The data member's array of structs fills the typed list's data elements.
            var list = (oDownloadSummaryList)XmlRpcSerializer.Response(Answer("<struct><member><name>data</name><value><array><data><value>" + info + "</value></data></array></value></member></struct>"), typeof(oDownloadSummaryList));
            // An i4 value is converted into the string field it maps to.
            Assert.Equal("12", list.data[0].IDSubtitleFile);
            Assert.Null(list.data[0].MovieName);
            // Members absent from the answer keep their defaults: null for MovieName and 0.0 for
            // seconds.
            Assert.Equal(0.0, list.seconds);
            // a member not marked Ignore must be there
            Assert.Throws<XmlRpcMappingException>(() => XmlRpcSerializer.Response(Answer("<struct><member><name>MovieHash</name><value>h</value></member></struct>"), typeof(oSubInfo)));
        }

        [Fact]
        public void FaultsAreRaised()
        {
            // A fault body carries faultCode and faultString, and it is raised as an exception
            // even without an XML declaration.
            var ex = Assert.Throws<XmlRpcFaultException>(() => XmlRpcSerializer.Response("<methodResponse><fault><value><struct><member><name>faultCode</name><value><int>401</int></value></member><member><name>faultString</name><value>denied</value></member></struct></value></fault></methodResponse>", typeof(object)));
            Assert.Equal(401, ex.FaultCode);
            // faultString becomes the exception message and faultCode its FaultCode.
            Assert.Equal("denied", ex.Message);
        }
    }
}
