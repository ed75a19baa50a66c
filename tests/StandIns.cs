/*
 * Runs two python3 scripts from the stubs folder as local HTTP services on fixed ports, waits
 * until each accepts TCP connections, and rewrites the service URLs in the settings to point at
 * them. xUnit makes one instance for the collection defined at the end and shares it with every
 * test class marked with that collection. It runs those classes one at a time and disposes the
 * instance afterwards, which kills the scripts.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the stand-ins from stubs/ on 127.0.0.1, points the service settings at them (under
    /// Mono the settings come from the entry program's config file, here the test runner's), and
    /// stops them after the tests.
    /// </summary>
    public sealed class StandIns : IDisposable
    {
        /// <summary>
        /// Fixed ports from which the URLs set in the constructor are built.
        /// </summary>
        public const int TranslatorPort = 18731;
        public const int SubtitlePort = 18732;
        /// <summary>
        /// The subtitle stand-in answers from this folder.
        /// </summary>
        public static readonly string SubtitleFolder = Path.Combine(Path.GetTempPath(), "subtitle-standin-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// One entry for each started script, killed in Dispose.
        /// </summary>
        private readonly Process[] _processes;

        public static string Root
        {
            get
            {
                // Climbs from the test assembly's folder until it reaches one containing stubs;
                // TrimEnd drops a trailing slash so that each GetDirectoryName call moves up a
                // level.
                string dir = Path.GetDirectoryName(typeof(StandIns).Assembly.Location);
                while (!Directory.Exists(Path.Combine(dir, "stubs")))
                    dir = Path.GetDirectoryName(dir.TrimEnd('/'));
                return dir;
            }
        }

        public StandIns()
        {
            // The folder must exist before the subtitle script starts, since its path is passed to
            // it.
            Directory.CreateDirectory(SubtitleFolder);
            _processes = new[] { Start("translator_standin.py", TranslatorPort), Start("subtitle_standin.py", SubtitlePort, SubtitleFolder) };
            // The XML-RPC address, pointed at the subtitle port, is set on
            // WebLanguageUtils.Settings; the three translator addresses go into
            // WebLanguageUtils.Properties.Settings.
            WebLanguageUtils.Settings.Default["xmlRpcUrl"] = "http://127.0.0.1:" + SubtitlePort + "/";
            string translator = "http://127.0.0.1:" + TranslatorPort;
            var settings = WebLanguageUtils.Properties.Settings.Default;
            settings["tokenUrl"] = translator + "/token";
            settings["detectUrl"] = translator + "/Detect";
            settings["serviceUrl"] = translator + "/soap";
        }

        private static Process Start(string script, int port, params string[] more)
        {
            // The command line is the script path, the port and any extra arguments, joined by
            // spaces.
            var psi = new ProcessStartInfo("python3", string.Join(" ", new[] { Path.Combine(Root, "stubs", script), port.ToString() }) + " " + string.Join(" ", more));
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            Process p = Process.Start(psi);
            // Polls up to 100 times, 100 ms apart, about 10 s, until the port accepts a
            // connection; the probe connection is closed at once and the process returned.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        return p;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new InvalidOperationException(script + " did not start");
        }

        public void Dispose()
        {
            // Only processes still running are killed, since Kill on one that has exited throws.
            foreach (Process p in _processes)
            {
                if (!p.HasExited)
                    p.Kill();
            }
        }
    }

    /// <summary>
    /// Binds StandIns to the collection name used by the Collection attributes, so xUnit builds it
    /// once for all of them.
    /// </summary>
    [CollectionDefinition("stand-ins")]
    public class StandInCollection : ICollectionFixture<StandIns>
    {
    }
}
