using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using CommonUtils;

namespace WebUtils
{
    /// <summary>
    /// The start. With no argument the translator window opens; with a file, the window with
    /// that file imported; with a movie file or a folder, the get-subtitles window on it. "/i" and "/u" (run by the installer) register and remove the shell
    /// verbs of every plug-in and of folders.
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length > 0 && (args[0] == "/i" || args[0] == "/u"))
            {
                return Setup(args[0] == "/i") ? 0 : 1;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            string path = args.Length > 0 ? args[0] : null;
            if (path != null && (Directory.Exists(path) || FreeTranslatorForm.AllMoviesExtensions.Contains(Path.GetExtension(path), StringComparer.OrdinalIgnoreCase)))
            {
                var form = new GetMySubtitle.GetMySubtitleForm(path);
                form._txtLocation.Text = path;
                Application.Run(form);
            }
            else
            {
                Application.Run(new FreeTranslatorForm(path));
            }
            return 0;
        }

        internal static bool Setup(bool install)
        {
            string verb = FreeTranslator.NativeInstaller._shellRegMenuName;
            bool ok = true;
            foreach (var plugIn in MEFController.PlugInImportController.TextProviders.ToList())
            {
                ok &= install ? ShellIntegration.Register(plugIn.Metadata, verb) : ShellIntegration.Unregister(plugIn.Metadata.FileExtension, verb);
            }
            ok &= install ? ShellIntegration.AddFolderShellSettings("&Get subtitles", verb) : ShellIntegration.RemoveFolderShellSettings(verb);
            ShellIntegration.ShellRefresh();
            return ok;
        }
    }
}
