using CookComputing.XmlRpc;

namespace SubtitleClient
{
    /// <summary>
    /// The subtitle server's XML-RPC methods the client calls.
    /// </summary>
    public interface IOSDb : IXmlRpcProxy
    {
        [XmlRpcMethod("LogIn")]
        object LogIn(string username, string password, string language, string useragent);

        [XmlRpcMethod("SearchSubtitles")]
        oDownloadSummaryList SearchSubtitles(string token, lMovieInfo[] movieInfo);

        [XmlRpcMethod("DownloadSubtitles")]
        oDownloadDataList DownloadSubtitles(string token, string[] subtitleFileIds);

        [XmlRpcMethod("LogOut")]
        object LogOut(string token);
    }

    /// <summary>
    /// A search answer: the subtitles found and the time the server took.
    /// </summary>
    public class oDownloadSummaryList
    {
        [XmlRpcMissingMapping(MappingAction.Ignore)]
        public oSubInfo[] data { get; set; }
        [XmlRpcMissingMapping(MappingAction.Ignore)]
        public double seconds { get; set; }
    }

    /// <summary>
    /// One subtitle found: the movie hash it belongs to, its language, format and file id.
    /// </summary>
    public class oSubInfo
    {
        public string MovieHash { get; set; }
        public string ISO639 { get; set; }
        public string SubFormat { get; set; }
        public string IDSubtitleFile { get; set; }
        [XmlRpcMissingMapping(MappingAction.Ignore)]
        public string SubLanguageID { get; set; }
        [XmlRpcMissingMapping(MappingAction.Ignore)]
        public string MovieName { get; set; }
    }

    public class oDownloadDataList
    {
        [XmlRpcMissingMapping(MappingAction.Ignore)]
        public oSubData[] data { get; set; }
        [XmlRpcMissingMapping(MappingAction.Ignore)]
        public double seconds { get; set; }
    }

    /// <summary>
    /// A downloaded subtitle: base64 of the gzipped file.
    /// </summary>
    public class oSubData
    {
        public string idsubtitlefile { get; set; }
        public string data { get; set; }
    }

    /// <summary>
    /// The remote subtitle database the search runs against; the client reaches it through the
    /// IOSDb proxy.
    /// </summary>
    public class RemoteOSDb
    {
    }
}
