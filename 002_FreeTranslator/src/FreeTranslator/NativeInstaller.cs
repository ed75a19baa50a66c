/*
 * An installer component whose Commit stores this assembly's version in PersistedSharedData,
 * native-compiles it and five library assemblies with ngen, records the plug-in directory and runs
 * the program itself with "/i". Uninstall clears the stored version, removes those native images
 * and runs the program with "/u". Rollback writes back the version that Commit read first, if this
 * instance read a non-empty one. Commit and Uninstall show any error in a message box instead of
 * rethrowing it, so the setup still completes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

using System.Configuration.Install;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using CommonUtils;

namespace FreeTranslator
{
	/// <summary>
	/// Summary description for NativeInstaller.
	/// </summary>
	[RunInstaller(true)]
	public class NativeInstaller : System.Configuration.Install.Installer
	{
		/// <summary>
		/// The version that was stored before Commit replaced it. It is set only by Commit, so
		/// Rollback restores it only when Commit already ran on this same instance.
		/// </summary>
		private string _originalVersion;


		#region Designer Code
		#region Component Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Initialize the component for design.  Do not modify the contents of this
		/// method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();

		}
		#endregion
		/// <summary>
		/// Dispose of any resources created by this installer component
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources</param>
		protected override void Dispose( bool disposing )
		{

			if( disposing && this.components != null)
			{
				this.components.Dispose();
			}

			base.Dispose(disposing);
		}
		#endregion


		public NativeInstaller()
		{
			this.InitializeComponent();
		}


		/// <summary>
		/// The entry assembly's simple name plus "MenuEntry". For example, an entry assembly named
		/// "FreeTranslator" gives "FreeTranslatorMenuEntry".
		/// </summary>
		internal static readonly string _shellRegMenuName = Assembly.GetEntryAssembly().GetName().Name + "MenuEntry";
        private ITextImportController PlugInController
        {
            get
            {
                return MEFController.PlugInImportController;
            }
        }
        /// <summary>
        /// Runs ngen from the current runtime's directory, first for this assembly and then for
        /// each library in the table, with one ProcessStartInfo whose Arguments alone are changed.
        /// Install passes the full file path with /NoDependencies, and uninstall passes the bare
        /// assembly name. Each run waits up to 30 seconds, and a run still going after that is left
        /// running while the next one starts. Any exception is rethrown as an InstallException
        /// carrying only the message.
        /// </summary>
        internal static void ExecuteNGen(bool bUninstall )
        {
            string _assemblyfullpath = Assembly.GetExecutingAssembly().Location;
            string _assemblyPath = Path.GetDirectoryName(_assemblyfullpath) + "\\";
            Process p = null;
            try
            {
                //ngen.exe
                string runtimeDir = RuntimeEnvironment.GetRuntimeDirectory();

                string ngenPath = Path.Combine( runtimeDir, "ngen.exe");
                // With no ngen.exe in that runtime directory, the method returns silently and
                // nothing is compiled or removed.
                if (!File.Exists(ngenPath))
                    return;
                ProcessStartInfo psinf = null;

                if (bUninstall)
                {
                    // ngen uninstall takes the simple name, so "C:\App\FreeTranslator.exe" becomes
                    // uninstall "FreeTranslator".
                    psinf = new ProcessStartInfo(ngenPath,
                        string.Format( "uninstall \"{0}\"", Path.GetFileNameWithoutExtension(_assemblyfullpath)));
                }
                else
                {
                    psinf = new ProcessStartInfo(ngenPath, string.Format("install \"{0}\" /NoDependencies", _assemblyfullpath));

                }
                psinf.WorkingDirectory = Path.GetDirectoryName(_assemblyfullpath);
                psinf.WindowStyle = ProcessWindowStyle.Hidden;

                p = Process.Start(psinf);
                // WaitForExit returns false on timeout and that result is ignored. Close only
                // frees the handle and does not end the process.
                p.WaitForExit(30000);
                p.Close();

                // Each entry pairs the file name used by install with the assembly name used by
                // uninstall.
                Element[] elements = {
                    new Element { file = "CommonUtils.dll", assembly= "CommonUtils"},
                    new Element { file = "WebLanguageUtils.dll", assembly="WebLanguageUtils"},
                    new Element { file = "TextExtractors.dll", assembly="TextExtractors"},
                    new Element { file = "itextsharp.dll", assembly="itextsharp"},
                    new Element { file = "SubTitleConvertors.dll", assembly="SubTitleConvertors"},
                };

                foreach (Element e in elements)
                {
                    // For example, install gives install "<dir>\CommonUtils.dll" /NoDependencies,
                    // and uninstall gives uninstall "CommonUtils".
                    psinf.Arguments = bUninstall ? 
                        string.Format("uninstall \"{0}\"",e.assembly)
                        : string.Format("install \"{0}\" /NoDependencies", Path.Combine(_assemblyPath,e.file));

                    p = Process.Start(psinf);
                    p.WaitForExit(30000);
                    p.Close();

                }
            }
            catch (Exception ex)
            {
                throw new InstallException(ex.Message);
            }
        }
        private struct Element
        {
            internal string file;
            internal string assembly;
        }


		private bool IsUpgrade
		{
			// True when the installer context has a non-empty OldProductCode parameter.
			get { return (!String.IsNullOrEmpty(this.Context.Parameters["OldProductCode"])); }
		}
		
		#region Overridden Methods
		[SecurityPermissionAttribute(SecurityAction.Demand)]
		public override void Uninstall(IDictionary savedState)
		{

			base.Uninstall(savedState);
			// Wraps this process's main window handle so the error box has an owner. The finally
			// block releases the handle again.
			NativeWindow win = new NativeWindow();

			try
			{
				// The version is cleared before the native images are removed, so it stays empty
				// even if a later step throws.
				PersistedSharedData.Version ="";
				win.AssignHandle(Process.GetCurrentProcess().MainWindowHandle);

				ExecuteNGen(true);
				// RunSetup's return code, including -1 for a timeout, is not checked here.
				RunSetup("/u");
			}
			catch (Exception uex)
			{
				MessageBox.Show(win, uex.Message);
			}
			finally
			{
				win.ReleaseHandle();
			}
		}

		[SecurityPermissionAttribute(SecurityAction.Demand)]
		public override void Install(IDictionary stateSaver)
		{
			base.Install(stateSaver);
		}

		[SecurityPermissionAttribute(SecurityAction.Demand)]
		public override void Rollback(IDictionary savedState)
		{
			if (!String.IsNullOrEmpty(_originalVersion))
			{
				PersistedSharedData.Version = _originalVersion;
			}
			base.Rollback(savedState);
		}

		public override void Commit(IDictionary savedState)
		{
			// Read before the version is overwritten below, so that Rollback has the earlier
			// value.
			_originalVersion = CommonUtils.PersistedSharedData.Version;

			base.Commit(savedState);

			try
			{
				PersistedSharedData.Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
				ExecuteNGen(false);
				PersistedSharedData.DefaultPlugInDirectory
					= Path.GetDirectoryName(this.GetType().Assembly.Location);

				RunSetup("/i");
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}
		#endregion Overridden Methods

		#region Helper Methods

		/// <summary>
		/// Starts the executable of the assembly holding this class with the given argument and
		/// waits up to 20 seconds. If the process is still running, it is asked to close its main
		/// window when it responds and is killed otherwise, and the method returns -1. If it exits
		/// in time, its exit code is returned.
		/// </summary>
		internal static int RunSetup(string arg)
		{
			string assemfullpath = Assembly.GetExecutingAssembly().Location;
			ProcessStartInfo psinf = new ProcessStartInfo(assemfullpath);

			psinf.WorkingDirectory = Path.GetDirectoryName(assemfullpath);
			psinf.WindowStyle = ProcessWindowStyle.Normal;
			psinf.Arguments = arg;

			using (Process p = Process.Start(psinf))
			{
				p.WaitForExit(20000);
				if (p.HasExited == false)
				{
					if (p.Responding)
					{
						p.CloseMainWindow();
					}
					else
					{
						p.Kill();
					}
					return -1;
				}
				return p.ExitCode;
			}
		}

		/// <summary>
		/// Conditional("DEBUG") means calls to this method are compiled only into DEBUG builds.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG")]
		private void ShowContextAndState(string action, IDictionary savedState)
		{
			NativeWindow win = new NativeWindow();

			try
			{
				win.AssignHandle(Process.GetCurrentProcess().MainWindowHandle);
				StringBuilder sb = new StringBuilder(200);

				sb.Append("savedState count = " + savedState.Count.ToString());
				sb.Append("\tsavedState keys = " + savedState.Keys.Count.ToString());
				sb.AppendLine("\tsavedState values = " + savedState.Values.Count.ToString());

				// Each key is cast to string and each value is dereferenced. A non-string key or a
				// null value therefore throws, which the catch below turns into an
				// InstallException.
				foreach (string s in savedState.Keys)
				{
					sb.AppendLine("savedState key[\"" + s + "\"]= " + savedState[s].ToString());
				}
				writeContextSB(sb);
				MessageBox.Show(win, sb.ToString(), action, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			catch (Exception ex)
			{
				throw new InstallException(action + " failed", ex);
			}
			finally
			{
				win.ReleaseHandle();
			}
		}

		/// <summary>
		/// Appends one line of parameter counts, then one "ContextKey" line for each installer
		/// context parameter. A null parameter value would throw in ToString.
		/// </summary>
		private void writeContextSB(StringBuilder sb)
		{
			sb.Append("Context Parameters:");
			sb.Append("\tCount = " + this.Context.Parameters.Count.ToString());
			sb.Append("\tKeys = " + this.Context.Parameters.Keys.Count.ToString());
			sb.AppendLine("\tValues = " + this.Context.Parameters.Values.Count.ToString());

			foreach (string s in this.Context.Parameters.Keys)
			{
				sb.AppendLine("ContextKey [\"" + s + "\"]=" + this.Context.Parameters[s].ToString());
			}
		}

		#endregion Helper Methods

	}
}
