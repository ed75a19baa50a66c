/*
 * Holds a regex helper and an update check, and declares the dispatch interface for a web browser
 * control's events. IsNewVersion downloads the page named by the updateUrl setting and reads a
 * version number from it through Match. It compares that number with the entry assembly's major
 * and minor version and, when the online one is newer, follows up to two links to settle on a
 * download address. Match turns any regex failure or missing group into null, so IsNewVersion
 * treats an absent value and an unreadable page alike. The event interface is only declared here;
 * an object implementing it can be connected to receive browser notifications by dispatch id.
 */
using System;
using System.Globalization;
using System.Net;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WebUtils
{
    public static class Utils
    {
        /// <summary>
        /// Extension that returns the value of the named or numbered group from the first match of
        /// pattern in str. It returns null when nothing matches, when the group took no part, or
        /// when Regex throws, as it does on a null input or a bad pattern. The while loop runs at
        /// most once, because it either returns or breaks.
        /// </summary>
        internal static string Match(this string str, string pattern, string group, RegexOptions options)
        {
            Match mc = null;
            string group1 = null;
            try
            {
                mc = Regex.Match(str, pattern, options);
                while (mc.Success)
                {
                    if (mc.Groups[group].Success)
                        return (group1 = mc.Groups[group].Value);
                    break;
                }
            }
            catch (Exception e)
            {
                group1 = null;
            }
            return group1;
        }

        /// <summary>
        /// Returns true when the online version is newer than the running program, with downloadUrl
        /// holding the best link found. onlineVersion stays 0 if the page has no version. On any
        /// exception a message box is shown and the result so far is returned, so a failure after
        /// the comparison still yields true.
        /// </summary>
        public static bool IsNewVersion(out string downloadUrl, out float onlineVersion)
        {
            string _strSrc, _strVersion;
            Assembly _assembly;
            bool _bool = false;
            downloadUrl = null;
            onlineVersion = 0;
            // downloadUrl starts as the update page itself, so a newer version with no link found
            // still leaves the caller an address to open.
            downloadUrl = WebLanguageUtils.Properties.Settings.Default.updateUrl;
            try
            {
                using (WebClient _webClient = new WebClient())
                {
                    _strSrc = _webClient.DownloadString(downloadUrl);
                    // Captures one digit, a dot and one digit after "latest version:", matched
                    // case-insensitively; "Latest Version: 2.1" gives "2.1", and a page without it
                    // returns false here.
                    _strVersion = _strSrc.Match(@"latest version:\s*(\d\.\d)", "1", RegexOptions.IgnoreCase);
                    if (String.IsNullOrEmpty(_strVersion))
                        return false;
                    onlineVersion = float.Parse(_strVersion, NumberStyles.Float, CultureInfo.InvariantCulture);
                    _assembly = Assembly.GetEntryAssembly();
                    Version _version = _assembly.GetName().Version;
                    var _currentVersion = new Version(_version.Major, _version.Minor);
                    _bool = _currentVersion < new Version(_strVersion);
                    if (_bool)
                    {
                        // Group 1 is the text between two &quot; entities. It must be followed,
                        // within one or two characters, by LanguageTranslator, optional
                        // whitespace, any one character, and exe or zip.
                        var _retVal = _strSrc.Match(@"&quot;(.*?)&quot;.{1,2}LanguageTranslator\s*.(exe|zip)", "1", RegexOptions.Multiline);
                        if (string.IsNullOrEmpty(_retVal))
                            return true;
                        downloadUrl = _retVal;
                        // The first link is fetched and searched with the same pattern, so a link
                        // to an intermediate page can lead one step further; if the second page
                        // has no match, the first link is kept.
                        _strSrc = _webClient.DownloadString(downloadUrl);
                        _retVal = _strSrc.Match(@"&quot;(.*?)&quot;.{1,2}LanguageTranslator\s*.(exe|zip)", "1", RegexOptions.Multiline);
                        if (string.IsNullOrEmpty(_retVal))
                            return true;
                        downloadUrl = _retVal;
                    }
                }
            }
            catch (Exception e)
            {
                // The message box is owned by the first open form, and the method then falls
                // through to return _bool instead of rethrowing.
                MessageBox.Show(Application.OpenForms[0], e.Message, "Can't connect to internet");
            }
            return _bool;
        }
    }
    /// <summary>
    /// Dispatch-only COM event interface for the web browser control. Calls arrive by DispId, so
    /// each DispId must stay paired with its signature, while member order does not matter.
    /// </summary>
    [ComImport, Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    internal interface DWebBrowserEvents2
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(102)]
        void StatusTextChange([In, MarshalAs(UnmanagedType.BStr)] string Text);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(108)]
        void ProgressChange([In] int Progress, [In] int ProgressMax);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(105)]
        void CommandStateChange([In] int Command, [In] bool Enable);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(106)]
        void DownloadBegin();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(104)]
        void DownloadComplete();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(113)]
        void TitleChange([In, MarshalAs(UnmanagedType.BStr)] string Text);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(112)]
        void PropertyChange([In, MarshalAs(UnmanagedType.BStr)] string szProperty);
        /// <summary>
        /// Raised before a navigation; URL and the other VARIANT arguments arrive boxed in object,
        /// and setting Cancel to true stops the navigation.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(250)]
        void BeforeNavigate2([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp, [In, MarshalAs(UnmanagedType.Struct)] ref object URL, [In, MarshalAs(UnmanagedType.Struct)] ref object Flags, [In, MarshalAs(UnmanagedType.Struct)] ref object TargetFrameName, [In, MarshalAs(UnmanagedType.Struct)] ref object PostData, [In, MarshalAs(UnmanagedType.Struct)] ref object Headers, [In, Out] ref bool Cancel);
        /// <summary>
        /// Raised when a new window is about to open; assigning ppDisp supplies the browser that
        /// hosts it, and Cancel blocks it.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(251)]
        void NewWindow2([In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object ppDisp, [In, Out] ref bool Cancel);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(252)]
        void NavigateComplete2([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp, [In, MarshalAs(UnmanagedType.Struct)] ref object URL);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(259)]
        void DocumentComplete([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp, [In, MarshalAs(UnmanagedType.Struct)] ref object URL);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(253)]
        void OnQuit();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(254)]
        void OnVisible([In] bool Visible);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(255)]
        void OnToolBar([In] bool ToolBar);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(256)]
        void OnMenuBar([In] bool MenuBar);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(257)]
        void OnStatusBar([In] bool StatusBar);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(258)]
        void OnFullScreen([In] bool FullScreen);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(260)]
        void OnTheaterMode([In] bool TheaterMode);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(262)]
        void WindowSetResizable([In] bool Resizable);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(264)]
        void WindowSetLeft([In] int Left);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(265)]
        void WindowSetTop([In] int Top);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(266)]
        void WindowSetWidth([In] int Width);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(267)]
        void WindowSetHeight([In] int Height);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(263)]
        void WindowClosing([In] bool IsChildWindow, [In, Out] ref bool Cancel);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(268)]
        void ClientToHostWindow([In, Out] ref int CX, [In, Out] ref int CY);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(269)]
        void SetSecureLockIcon([In] int SecureLockIcon);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(270)]
        void FileDownload([In, Out] ref bool Cancel);
        /// <summary>
        /// Raised when a navigation fails; StatusCode carries the error code as a VARIANT, and
        /// setting Cancel to true suppresses the error page.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(271)]
        void NavigateError([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp, [In, MarshalAs(UnmanagedType.Struct)] ref object URL, [In, MarshalAs(UnmanagedType.Struct)] ref object Frame, [In, MarshalAs(UnmanagedType.Struct)] ref object StatusCode, [In, Out] ref bool Cancel);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(225)]
        void PrintTemplateInstantiation([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(226)]
        void PrintTemplateTeardown([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(227)]
        void UpdatePageStatus([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp, [In, MarshalAs(UnmanagedType.Struct)] ref object nPage, [In, MarshalAs(UnmanagedType.Struct)] ref object fDone);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(272)]
        void PrivacyImpactedStateChange([In] bool bImpacted);
        /// <summary>
        /// Like NewWindow2, but it also passes flags and the URLs of the opening page and the
        /// target.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(273)]
        void NewWindow3([In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object ppDisp, [In, Out] ref bool Cancel, [In] uint dwFlags, [In, MarshalAs(UnmanagedType.BStr)] string bstrUrlContext, [In, MarshalAs(UnmanagedType.BStr)] string bstrUrl);
    }
}
