using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Linq;
using CommonUtils;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Shell registration, the persisted settings, the installers and the update check, run under
    /// Mono, whose registry lives in files (MONO_REGISTRY_PATH, and CurrentUser under HOME).
    /// </summary>
    [Collection("stand-ins")]
    public class SetupTests
    {
        static readonly string Folder = Path.GetDirectoryName(typeof(SetupTests).Assembly.Location);
        /// <summary>
        /// The command each registered verb must hold: the quoted program path in the test folder
        /// followed by a quoted "%1", the shell's placeholder for the file.
        /// </summary>
        static readonly string Command = "\"" + Path.Combine(Folder, "FreeLanguageTranslator.exe") + "\" \"%1\"";
        static readonly string Verb = FreeTranslator.NativeInstaller._shellRegMenuName;

        /// <summary>
        /// Reads the default value of a key under ClassesRoot, or null when the key does not exist.
        /// </summary>
        static string Value(string key)
        {
            using (RegistryKey k = Registry.ClassesRoot.OpenSubKey(key))
                return k == null ? null : k.GetValue(null) as string;
        }

        [Fact]
        public void InstallRegistersTheVerbsAndUninstallRemovesThem()
        {
            // another program already owns .sub
            using (RegistryKey k = Registry.ClassesRoot.CreateSubKey(".sub"))
                k.SetValue(null, "OtherApp.sub");
            using (RegistryKey k = Registry.ClassesRoot.CreateSubKey(@"OtherApp.sub\shell\open\command"))
                k.SetValue(null, "other %1");
            // .srt is known but has no type
            Registry.ClassesRoot.CreateSubKey(".srt").Close();

            // .srt, which had no type, gets the program's own SubTitleConvertors.srt type with
            // icon, default verb and open command, and the verb is registered under
            // SubTitleConvertors.avi too; .sub keeps OtherApp.sub and only gains the verb.
            Assert.True(WebUtils.Program.Setup(true));
            Assert.Equal("SubTitleConvertors.srt", Value(".srt"));
            Assert.Equal("SubTitleConvertors Class", Value("SubTitleConvertors.srt"));
            Assert.Equal(Path.Combine(Folder, "internet.ico"), Value(@"SubTitleConvertors.srt\DefaultIcon"));
            Assert.Equal(Verb, Value(@"SubTitleConvertors.srt\Shell"));
            Assert.Equal(Command, Value(@"SubTitleConvertors.srt\Shell\open\command"));
            Assert.Equal("&Translate Subtitle", Value(@"SubTitleConvertors.srt\Shell\" + Verb));
            Assert.Equal(Command, Value(@"SubTitleConvertors.srt\Shell\" + Verb + @"\command"));
            Assert.Equal(Command, Value(@"SubTitleConvertors.avi\Shell\" + Verb + @"\command"));
            Assert.Equal("OtherApp.sub", Value(".sub"));
            Assert.Equal("other %1", Value(@"OtherApp.sub\shell\open\command"));
            Assert.Equal(Command, Value(@"OtherApp.sub\Shell\" + Verb + @"\command"));
            // The verb is also added for every folder, under Folder\shell.
            Assert.Equal(Command, Value(@"Folder\shell\" + Verb + @"\command"));
            // another program has since taken .mkv, though its type's key is missing
            using (RegistryKey k = Registry.ClassesRoot.CreateSubKey(".mkv"))
                k.SetValue(null, "OtherApp.mkv");

            // Uninstall removes .avi and .srt with its type, but leaves .mkv, which now names
            // OtherApp.mkv, and strips only its own verb from OtherApp.sub, whose open command
            // survives.
            Assert.True(WebUtils.Program.Setup(false));
            Assert.Null(Registry.ClassesRoot.OpenSubKey(".avi"));
            Assert.Equal("OtherApp.mkv", Value(".mkv"));
            Assert.Null(Registry.ClassesRoot.OpenSubKey(".srt"));
            Assert.Null(Registry.ClassesRoot.OpenSubKey("SubTitleConvertors.srt"));
            Assert.Null(Registry.ClassesRoot.OpenSubKey(@"OtherApp.sub\shell\" + Verb));
            Assert.Equal("other %1", Value(@"OtherApp.sub\shell\open\command"));
            Assert.Null(Registry.ClassesRoot.OpenSubKey(@"Folder\shell\" + Verb));
            // removing the folder verb once more is an error
            Assert.False(ShellIntegration.RemoveFolderShellSettings(Verb));
            // The keys this test created are deleted so they do not carry over into other tests
            // sharing the registry files.
            Registry.ClassesRoot.DeleteSubKeyTree("OtherApp.sub");
            Registry.ClassesRoot.DeleteSubKeyTree(".sub");
            Registry.ClassesRoot.DeleteSubKeyTree(".mkv");
        }

        [Fact]
        public void PersistedSharedDataReadsBackWhatItStores()
        {
            // Each setter is read back straight away, so this checks what is stored rather than
            // defaults.
            PersistedSharedData.Version = "1.2";
            Assert.Equal("1.2", PersistedSharedData.Version);
            PersistedSharedData.DefaultPlugInDirectory = Folder;
            Assert.Equal(Folder, PersistedSharedData.DefaultPlugInDirectory);

            string missing = Path.Combine(Folder, Guid.NewGuid().ToString("N"));
            // Adding returns true even for a folder that does not exist, but PlugInDirectories
            // lists only existing folders, along with the default plug-in folder.
            Assert.True(PersistedSharedData.AddDirectoryLocation("here", Path.GetTempPath()));
            Assert.True(PersistedSharedData.AddDirectoryLocation("gone", missing));
            var directories = PersistedSharedData.PlugInDirectories.ToList();
            Assert.Contains(Path.GetTempPath(), directories);
            Assert.Contains(Folder, directories);
            Assert.DoesNotContain(missing, directories);

            string assembly = typeof(SetupTests).Assembly.Location;
            // Assemblies follow the same rule: the missing .dll is accepted but not listed,
            // leaving only the test assembly.
            Assert.True(PersistedSharedData.AddAssemblyLocation("tests", assembly));
            Assert.True(PersistedSharedData.AddAssemblyLocation("gone", missing + ".dll"));
            Assert.Equal(new[] { assembly }, PersistedSharedData.PlugInAssemblies);
        }

        [Fact]
        public void InstallerStoresTheSetupAndRollsBackOrUninstalls()
        {
            // The file Mono writes for the values of the .srt key, read directly to see whether
            // the program registered or removed it.
            string srt = Path.Combine(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH"), "ClassesRoot", ".srt", "values.xml");
            // A known version is stored first so that Rollback can be seen restoring it.
            PersistedSharedData.Version = "0.9";
            // Gives the installer a Context with no log file and no arguments.
            var installer = new FreeTranslator.NativeInstaller { Context = new InstallContext(null, new string[0]) };
            var state = new Hashtable();
            // Null means Install and Commit showed no message box.
            Assert.Null(TranslatorWindowTests.Dismissed(() =>
            {
                installer.Install(state);
                installer.Commit(state);
            }));
            // Install stores the installer assembly's version and the test folder as the default
            // plug-in directory.
            Assert.Equal(typeof(FreeTranslator.NativeInstaller).Assembly.GetName().Version.ToString(), PersistedSharedData.Version);
            Assert.Equal(Folder, PersistedSharedData.DefaultPlugInDirectory);
            // the program ran with /i
            Assert.Contains("SubTitleConvertors.srt", File.ReadAllText(srt));

            // Rollback puts back the version stored before Install.
            installer.Rollback(state);
            Assert.Equal("0.9", PersistedSharedData.Version);

            // Uninstall shows no message box and clears the version to an empty string.
            Assert.Null(TranslatorWindowTests.Dismissed(() => installer.Uninstall(state)));
            Assert.Equal("", PersistedSharedData.Version);
            // the program ran with /u
            Assert.False(File.Exists(srt));
        }

        static string Page(string content)
        {
            string page = TempFile.Write(content, ".html");
            return new Uri(page).AbsoluteUri;
        }

        static bool Check(string page, out string url, out float version)
        {
            // The check reads its address from the updateUrl setting, so each call points it at a
            // new page.
            WebLanguageUtils.Properties.Settings.Default["updateUrl"] = page;
            return WebUtils.Utils.IsNewVersion(out url, out version);
        }

        [Fact]
        public void UpdateCheckReadsTheVersionAndTheDownloadLink()
        {
            // the running program here is the test runner, version 2.9
            string url;
            float version;
            string setup = Page("the setup");
            // The hrefs are written with &quot; entities, and the expected url shows the check
            // follows them.
            string second = Page("<a href=&quot;" + setup + "&quot;> LanguageTranslator.exe</a>");
            string first = Page("Latest version: 3.1 <a href=&quot;" + second + "&quot;> LanguageTranslator.zip</a>");
            // 3.1 is above 2.9, so true; the check follows the .zip link to the second page and
            // returns the .exe link found there, setup.
            Assert.True(Check(first, out url, out version));
            Assert.Equal(3.1f, version);
            Assert.Equal(setup, url);

            string noLink = Page("Latest version: 3.0");
            // With no link, the url returned is the page itself.
            Assert.True(Check(noLink, out url, out version));
            Assert.Equal(noLink, url);

            // The label's case and spacing do not matter; 1.5 is read but is older, so false, and
            // with no version the value is 0.
            Assert.False(Check(Page("LATEST VERSION:1.5"), out url, out version));
            Assert.Equal(1.5f, version);
            Assert.False(Check(Page("no version here"), out url, out version));
            Assert.Equal(0f, version);
        }
    }
}
