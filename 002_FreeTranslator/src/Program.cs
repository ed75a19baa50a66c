using System;
using System.Linq;
using System.Windows.Forms;

using CommonUtils;

namespace WebUtils
{
    /// <summary>
    /// The start. With no argument the translator window opens; with a file, the window with
    /// that file imported. "/i" and "/u" (run by the installer) register and remove the shell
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
            Application.Run(new FreeTranslatorForm(args.Length > 0 ? args[0] : null));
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
