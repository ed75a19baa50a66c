/*
 * Installer component that installer tools pick up and run. Its lifecycle overrides pass straight
 * to the base Installer, except OnCommitted, which stamps the folder holding this assembly with
 * the current time as its creation time. A private Install(bool) helper reads the AssemblyPath
 * context parameter and starts a tool found in the running CLR's directory, with arguments built
 * from resource strings and that path. It hides the tool's window, waits for it to exit, and
 * rewraps any exception as an InstallException.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.IO.Compression;
using System.Collections;

namespace WebUtils
{
    /// <summary>
    /// RunInstaller(true) is what lets installer tools find and run this class.
    /// </summary>
    [System.ComponentModel.RunInstaller(true)]
    public class NativeInstaller : System.Configuration.Install.Installer
    {
        private System.ComponentModel.IContainer components = null;

        [DllImport("mscoree.dll", SetLastError=true)]
        static extern int GetCORSystemDirectory([MarshalAs(UnmanagedType.LPWStr)]StringBuilder sb, int i, ref int ii);

        public NativeInstaller()
        {
            InitializeComponent();
        }

        private void Install(bool install)
        {
            // AssemblyPath comes from the install context parameters; if it is missing or empty,
            // the install aborts with an InstallException whose message is empty.
            string aName = this.Context.Parameters["AssemblyPath"];
            if (String.IsNullOrEmpty(aName))
                throw new System.Configuration.Install.InstallException("");
            Process p = null;
            try
            {
                // GetRuntimeDirectory is the folder of the CLR running this code, so the tool
                // launched belongs to that runtime.
                string netPath = System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory();
                string installUtil = Path.Combine(netPath, WebUtils.LanguageLabels.Parameters.GetString("CS_b0204c0b"));
                // The format string gets two arguments: one of two resource strings, picked by the
                // install flag, then the assembly path.
                ProcessStartInfo psi = new ProcessStartInfo(installUtil, string.Format(WebUtils.LanguageLabels.Parameters.GetString("CS_c1768130"), install ? WebUtils.LanguageLabels.Parameters.GetString("CS_aa670589") : WebUtils.LanguageLabels.Parameters.GetString("CS_7e49e05e"), aName));
                psi.WorkingDirectory = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                psi.WindowStyle = ProcessWindowStyle.Hidden;
                p = Process.Start(psi);
                // This blocks until the tool exits, so only exceptions from starting or waiting
                // reach the catch below.
                p.WaitForExit();
            }
            catch (Exception ex)
            {
                // Rethrowing as an InstallException makes the framework treat it as an install
                // failure; the new exception carries only the original message text.
                throw new System.Configuration.Install.InstallException(ex.Message);
            }
        }


        private bool IsInstalling()
        {
            // This is true when the context holds a non-empty value under the parameter key read
            // from resources.
            return !String.IsNullOrEmpty(this.Context.Parameters[WebUtils.LanguageLabels.Parameters.GetString("CS_036e35a5")]);
        }

        /// <summary>
        /// Like Uninstall, the Install, Rollback and before, after and committing hooks below only
        /// defer to the base Installer.
        /// </summary>
        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
        }

        protected override void OnBeforeInstall(IDictionary savedState)
        {
            base.OnBeforeInstall(savedState);
        }

        protected override void OnAfterInstall(IDictionary savedState)
        {
            base.OnAfterInstall(savedState);
        }

        public override void Install(IDictionary savedState)
        {
            base.Install(savedState);
        }

        protected override void OnCommitting(IDictionary savedState)
        {
            base.OnCommitting(savedState);
        }

        protected override void OnCommitted(IDictionary savedState)
        {
            base.OnCommitted(savedState);
            try
            {
                Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
                string file = Path.GetDirectoryName(thisExe.Location);
                // The creation time of the assembly's folder is set to the current local time.
                Directory.SetCreationTime(file, DateTime.Now);
            }
            catch (Exception ex)
            {
                // Errors are shown in a message box and not rethrown, so a failure here does not
                // fail the committed install.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        public override void Rollback(IDictionary savedState)
        {
            base.Rollback(savedState);
        }

        protected override void Dispose(bool disposing)
        {
            // components is created by InitializeComponent and is released only on explicit
            // disposal, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
