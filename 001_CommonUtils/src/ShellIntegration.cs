using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using Microsoft.Win32;

namespace CommonUtils
{
    /// <summary>
    /// Registers and removes the explorer hooks under HKEY_CLASSES_ROOT. Writing there needs
    /// administrative rights, so most methods catch every exception, trace it and report failure
    /// through a false return value.
    /// </summary>
    public static class ShellIntegration
    {
        /// <summary>
        /// Describes the event that has occurred.
        /// Typically, only one event is specified at a time.
        /// If more than one event is specified, the values contained
        /// in the <i>dwItem1</i> and <i>dwItem2</i>
        /// parameters must be the same, respectively, for all specified events.
        /// This parameter can be one or more of the following values.
        /// </summary>
        [Flags]
        enum HChangeNotifyEventID
        {
            /// <summary>
            /// All events have occurred.
            /// </summary>
            SHCNE_ALLEVENTS = 0x7FFFFFFF,

            /// <summary>
            /// A file type association has changed. <b>SHCNF_IDLIST</b>
            /// must be specified in the <i>uFlags</i> parameter.
            /// <i>dwItem1</i> and <i>dwItem2</i> are not used and must be <see langword="null"/>.
            /// </summary>
            SHCNE_ASSOCCHANGED = 0x08000000,

            /// <summary>
            /// The attributes of an item or folder have changed. 
            /// <b>SHCNF_IDLIST</b> or <b>SHCNF_PATHW</b> must be specified in <i>uFlags</i>. 
            /// <i>dwItem1</i> is the item or folder that has changed. 
            /// <i>dwItem2</i> is not used and should be <see langword="null"/>.
            /// </summary>
            SHCNE_ATTRIBUTES = 0x00000800,

            /// <summary>
            /// A nonfolder item has been created. <b>SHCNF_IDLIST</b> or <b>SHCNF_PATHW</b> 
            /// must be specified in <i>uFlags</i>. 
            /// <i>dwItem1</i> is the item that was created. 
            /// <i>dwItem2</i> is not used and should be <see langword="null"/>.
            /// </summary>
            SHCNE_CREATE = 0x00000002,

            /// <summary>
            /// A nonfolder item has been deleted. <b>SHCNF_IDLIST</b> or <b>SHCNF_PATHW</b> 
            /// must be specified in <i>uFlags</i>. 
            /// <i>dwItem1</i> is the item that was deleted. 
            /// <i>dwItem2</i> is not used and should be <see langword="null"/>.
            /// </summary>
            SHCNE_DELETE = 0x00000004,

            /// <summary>
            /// A drive has been added. <b>SHCNF_IDLIST</b> or <b>SHCNF_PATHW</b> must be specified in <i>uFlags</i>. 
            /// <i>dwItem1</i> is the drive that was added.
            /// <i>dwItem2</i> is not used and should be <see langword="null"/>.
            /// </summary>
            SHCNE_DRIVEADD = 0x00000100,

            /// <summary>
            /// A drive has been added and the Shell should create a new window for the drive.
            /// <b>SHCNF_IDLIST</b> or <b>SHCNF_PATHW</b> must be specified in <i>uFlags</i>. 
            /// <i>dwItem1</i> is the drive that was added.
            /// <i>dwItem2</i> is not used and should be <see langword="null"/>.
            /// </summary>
            SHCNE_DRIVEADDGUI = 0x00010000,

            /// <summary>
            /// A drive has been removed. <b>SHCNF_IDLIST</b> or <b>SHCNF_PATHW</b> must be specified in <i>uFlags</i>.
            /// <i>dwItem1</i> is the drive that was removed.
            /// <i>dwItem2</i> is not used and should be <see langword="null"/>.
            /// </summary>
            SHCNE_DRIVEREMOVED = 0x00000080,

            /// <summary>
            /// Not currently used.
            /// </summary>
            SHCNE_EXTENDED_EVENT = 0x04000000,

            /// <summary>
            /// The amount of free space on a drive has changed. 
            /// <b>SHCNF_IDLIST</b> or <b>SHCNF_PATHW</b> must be specified in <i>uFlags</i>. 
            /// <i>dwItem1</i> is the drive on which the change occurred.
            /// <i>dwItem2</i> is not used and should be <see langword="null"/>.
            /// </summary>
            SHCNE_FREESPACE = 0x00040000,

            /// <summary>
            /// Storage media has been inserted into a drive. 
            /// <b>SHCNF_IDLIST</b> or <b>SHCNF_PATHW</b> must be specified in <i>uFlags</i>. 
            /// <i>dwItem1</i> is the drive that contains the new media.
            /// <i>dwItem2</i> is not used and should be <see langword="null"/>.
            /// </summary>
            SHCNE_MEDIAINSERTED = 0x00000020,

            /// <summary>
            /// Storage media has been removed from a drive. 
            /// <b>SHCNF_IDLIST</b> or <b>SHCNF_PATHW</b> must be specified in <i>uFlags</i>. 
            /// <i>dwItem1</i> is the drive from which the media was removed.
            /// <i>dwItem2</i> is not used and should be <see langword="null"/>.
            /// </summary>
            SHCNE_MEDIAREMOVED = 0x00000040,

            /// <summary>
            /// A folder has been created. <b>SHCNF_IDLIST</b> or <b>SHCNF_PATHW</b> 
            /// must be specified in <i>uFlags</i>.
            /// <i>dwItem1</i> is the folder that was created.
            /// <i>dwItem2</i> is not used and should be <see langword="null"/>.
            /// </summary>
            SHCNE_MKDIR = 0x00000008,

            /// <summary>
            /// A folder on the local computer is being shared via the network. 
            /// <b>SHCNF_IDLIST</b> or <b>SHCNF_PATHW</b> must be specified in 
            /// <i>uFlags</i>. <i>dwItem1</i> is the folder that is being shared.
            /// <i>dwItem2</i> is not used and should be <see langword="null"/>.
            /// </summary>
            SHCNE_NETSHARE = 0x00000200,

            /// <summary>
            /// A folder on the local computer is no longer being shared via the network. 
            /// <b>SHCNF_IDLIST</b> or <b>SHCNF_PATHW</b> must be specified in 
            /// <i>uFlags</i>. <i>dwItem1</i> is the folder that is no longer being shared.
            /// <i>dwItem2</i> is not used and should be <see langword="null"/>.
            /// </summary>
            SHCNE_NETUNSHARE = 0x00000400,

            /// <summary>
            /// The name of a folder has changed. <b>SHCNF_IDLIST</b> or 
            /// <b>SHCNF_PATHW</b> must be specified in <i>uFlags</i>. 
            /// <i>dwItem1</i> is the previous pointer to an item identifier list (PIDL) or 
            /// name of the folder. 
            /// <i>dwItem2</i> is the new PIDL or name of the folder.
            /// </summary>
            SHCNE_RENAMEFOLDER = 0x00020000,

            /// <summary>
            /// The name of a nonfolder item has changed. <b>SHCNF_IDLIST</b> or 
            /// <b>SHCNF_PATHW</b> must be specified in <i>uFlags</i>. 
            /// <i>dwItem1</i> is the previous PIDL or name of the item. 
            /// <i>dwItem2</i> is the new PIDL or name of the item.
            /// </summary>
            SHCNE_RENAMEITEM = 0x00000001,

            /// <summary>
            /// A folder has been removed. <b>SHCNF_IDLIST</b> or <b>SHCNF_PATHW</b> 
            /// must be specified in <i>uFlags</i>. 
            /// <i>dwItem1</i> is the folder that was removed.
            /// <i>dwItem2</i> is not used and should be <see langword="null"/>.
            /// </summary>
            SHCNE_RMDIR = 0x00000010,

            /// <summary>
            /// The computer has disconnected from a server. 
            /// <b>SHCNF_IDLIST</b> or <b>SHCNF_PATHW</b> must be specified in <i>uFlags</i>. 
            /// <i>dwItem1</i> is the server from which the computer was disconnected.
            /// <i>dwItem2</i> is not used and should be <see langword="null"/>.
            /// </summary>
            SHCNE_SERVERDISCONNECT = 0x00004000,

            /// <summary>
            /// The contents of an existing folder have changed, 
            /// but the folder still exists and has not been renamed.
            /// <b>SHCNF_IDLIST</b> or <b>SHCNF_PATHW</b> must be specified in <i>uFlags</i>.
            /// <i>dwItem1</i> is the folder that has changed.
            /// <i>dwItem2</i> is not used and should be <see langword="null"/>.
            /// If a folder has been created, deleted, or renamed, use SHCNE_MKDIR, SHCNE_RMDIR, or 
            /// SHCNE_RENAMEFOLDER, respectively, instead.
            /// </summary>
            SHCNE_UPDATEDIR = 0x00001000,

            /// <summary>
            /// An image in the system image list has changed. 
            /// <b>SHCNF_DWORD</b> must be specified in <i>uFlags</i>.
            /// </summary>
            SHCNE_UPDATEIMAGE = 0x00008000,
        }

        /// <summary>
        /// Flags that indicate the meaning of the <i>dwItem1</i> and <i>dwItem2</i> parameters.
        /// The uFlags parameter must be one and only one of the following values.
        /// </summary>
        [Flags]
        public enum HChangeNotifyFlags
        {
            /// <summary>
            /// The dwItem1 and dwItem2 parameters are DWORD values. 
            /// </summary>
            SHCNF_DWORD = 0x0003,

            /// <summary>
            /// The dwItem1 and dwItem2 parameters are the addresses of ITEMIDLIST structures that represent the item(s) affected by the change. 
            /// Each ITEMIDLIST must be relative to the desktop folder.
            /// </summary>
            SHCNF_IDLIST = 0x0000,

            /// <summary>
            /// The dwItem1 and dwItem2 parameters are the addresses of null-terminated strings that represent the full path names of the items affected by the change.
            /// </summary>
            SHCNF_PATHA = 0x0001,

            /// <summary>
            /// The dwItem1 and dwItem2 parameters are the addresses of null-terminated strings that represent the friendly names of the print objects affected by the change. 
            /// </summary>
            SHCNF_PRINTERA = 0x0002,

            /// <summary>
            /// The dwItem1 and dwItem2 parameters are the addresses of null-terminated Unicode strings that represent the full path names of the items affected by the change.
            /// </summary>
            SHCNF_PATHW = 0x0005,

            /// <summary>
            /// The dwItem1 and dwItem2 parameters are the addresses of null-terminated Unicode strings that represent the friendly names of the printer objects affected by the change. 
            /// </summary>
            SHCNF_PRINTERW = 0x0006,

            /// <summary>
            /// Reserved.
            /// </summary>
            SHCNF_FLUSH = 0x1000,

            /// <summary>
            /// Reserved.
            /// </summary>
            SHCNF_FLUSHNOWAIT = 0x2000,
        }

        /// <summary>
        /// No return value and no SetLastError are declared, so a failure in the shell cannot be
        /// detected from here.
        /// </summary>
        [DllImport("shell32.dll")]
        private static extern void SHChangeNotify(HChangeNotifyEventID wEventId, HChangeNotifyFlags uFlags, IntPtr dwItem1, IntPtr dwItem2);

        /// <summary>
        /// Tells the shell that file associations changed, so explorer picks up new icons and
        /// context-menu entries without a logoff.
        /// </summary>
        public static void ShellRefresh()
        {
            try
            {
                // SHCNE_ASSOCCHANGED needs SHCNF_IDLIST and two null items; any other flag or item
                // is outside what the event accepts.
                SHChangeNotify(HChangeNotifyEventID.SHCNE_ASSOCCHANGED, HChangeNotifyFlags.SHCNF_IDLIST, IntPtr.Zero, IntPtr.Zero);
                // Update the desktop
            }
            catch (Exception e)
            {
                // The stack trace fills the first placeholder and the message the second.
                Trace.TraceError("'{0}' failed to start because {1}", e.StackTrace, e.Message);
            }
            finally
            {
                Trace.Flush();
            }
        }

        //http://www.pinvoke.net/default.aspx/Enums/HChangeNotifyFlags.html
        //http://www.pinvoke.net/default.aspx/shell32/SHChangeNotify.html

        #region Constructor and core methods


        internal static bool AddFileSecurity(string fileName, FileSystemRights rights = FileSystemRights.Write, AccessControlType controlType = AccessControlType.Allow)
        {
            // Any failure, such as a missing file or too few rights to change the ACL, is reported
            // as false instead of being thrown.
            try
            {
                // http://msdn.microsoft.com/en-us/library/system.security.accesscontrol.filesystemrights.aspx
                FileSecurity fSecurity = File.GetAccessControl(fileName);
                // Add the FileSystemAccessRule to the security settings. 
                fSecurity.AddAccessRule(new FileSystemAccessRule("Everyone", rights, controlType));
                // The same rights are added for both groups. AddAccessRule merges the new rule
                // with an existing rule of the same kind, so repeated calls do not stack duplicate
                // entries.
                fSecurity.AddAccessRule(new FileSystemAccessRule(@"Builtin\Users", rights, controlType));
                // Set the new access settings.
                File.SetAccessControl(fileName, fSecurity);
                // The rules only take effect once SetAccessControl writes them back; until then
                // fSecurity is a local copy.
                return true;
            }
            catch (Exception )
            {
                return false;
            }
        }

        /// <summary>
        /// Links every extension listed by a plug-in to this program and adds a context-menu verb
        /// named defaultSelection. It returns false on the first exception, so extensions handled
        /// before that point stay registered.
        /// </summary>
        public static bool Register(ITextImportMetaData info, string defaultSelection = "Translate")
        {
            try
            {                                           
                // A null info throws NullReferenceException here, which the outer catch turns into
                // false; only an empty or null FileExtension reaches this branch.
                if (String.IsNullOrEmpty(info.FileExtension))
                {
                    Trace.TraceError("info or info.FileExtension is null in Register");
                    return false;
                }
                Trace.TraceInformation("info.FileExtension ='{0}' defaultSelection = {1}", info.FileExtension, defaultSelection);

                bool fExists = false;

                // Normalises a pattern list into bare extensions, for example "*.srt; *.sub"
                // becomes ".srt" and ".sub". Empty pieces, such as the one after a trailing ";",
                // are dropped.
                string[] extensions = info.FileExtension.Replace("*.", ".").Replace(" ", "").Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                foreach (string ext in extensions)
                {
                    string appType = null;

                    RegistryKey key = null;
                    // Write access is requested because the default value of an existing key may
                    // be rewritten further down.
                    key = Registry.ClassesRoot.OpenSubKey(ext, true);
                    if (key == null)
                    {
                        // The plug-in is looked up with the whole FileExtension string, not with
                        // ext, so every extension in one list gets the same assembly name as its
                        // ProgID prefix.
                        appType = MEFController.PlugInImportController[info.FileExtension].Value.GetType().Assembly.GetName().Name;
                        key = Registry.ClassesRoot.CreateSubKey(ext, RegistryKeyPermissionCheck.ReadWriteSubTree);
                        // A new ProgID is named from the assembly name plus the extension, for
                        // example "MyImport" and ".srt" give "MyImport.srt".
                        key.SetValue(null, appType + ext, RegistryValueKind.String);
                        Trace.TraceInformation("Set existing key for'{0}' ", ext);
                        // fExists false makes AddExtShellSettings create the icon, the open verb
                        // and the default verb, because nothing else owns this type.
                        fExists = false;
                        Trace.TraceInformation("Creates new key value for '{0}' app type as {1}", ext, appType + ext);
                    }
                    else
                    {
                        try
                        {
                            // An entry under OpenWithProgIds names a program that already handles
                            // the type. Taking one means the verb is attached to that program's
                            // class instead of replacing the association.
                            using (RegistryKey owpKey = Registry.ClassesRoot.OpenSubKey(ext + @"\OpenWithProgIds", false))
                            {
                                if (owpKey != null)
                                {
                                    string[] appKeys = owpKey.GetValueNames();
                                    // http://stackoverflow.com/questions/629022/how-do-i-get-the-value-of-the-default-registry-key
                                    // http://stackoverflow.com/questions/688475/detect-if-given-registry-value-is-default
                                    string[] appTypes = appKeys.Where((v) => owpKey.GetValueKind(v) == RegistryValueKind.None).ToArray();
                                    // Only the first matching ProgID is used; any others are left
                                    // unchanged.
                                    if (appTypes.Length > 0)
                                    {
                                        appType = appTypes[0];
                                        fExists = true;
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                        // There is no OpenWithProgIds entry, so the fallback is the ProgID held in
                        // the extension key's default value.
                        if (appType == null)
                        {
                            // A missing default value is taken as a dangling name of this
                            // program's assembly, as for a new key.
                            appType = key.GetValue(null) as string ?? MEFController.PlugInImportController[info.FileExtension].Value.GetType().Assembly.GetName().Name;

                            // The ProgID only counts as existing when its own key is present; a
                            // dangling name is replaced with a new ProgID of this program.
                            RegistryKey rk = Registry.ClassesRoot.OpenSubKey(appType, false);
                            if (rk != null)
                            {
                                rk.Close();
                                fExists = true;
                            }
                            else
                            {
                                // The extension now points to appType + ext, which is the same
                                // name AddExtShellSettings will create.
                                key.SetValue(null, appType + ext, RegistryValueKind.String);
                                fExists = false;
                            }
                        }
                        Trace.TraceInformation("Will Update the key value for '{0}' app type as {1}", ext, appType + ext);
                    }
                    // The key is closed before the shell settings are written. On an exception
                    // thrown earlier it is not closed, and the finalizer releases it.
                    key.Close();

                    // A failure to write the verbs makes Register return false.
                    if (!AddExtShellSettings(info, defaultSelection, appType, fExists, ext))
                        return false;
                }
            }
            catch (Exception e)
            {
                Trace.TraceError("'{0}' failed to start because {1}", e.StackTrace, e.Message);
                return false;
            }
            finally
            {
                Trace.Flush();
            }
            return true;
        }

        /// <summary>
        /// Writes DefaultIcon, the open verb and the context-menu verb under the ProgID. When
        /// bAppTypeExists is true, the other program's icon, open command and default verb are left
        /// alone and only the named menu verb is added.
        /// </summary>
        static bool AddExtShellSettings(ITextImportMetaData info, string shellMenuInfo, string applicationType, bool bAppTypeExists, string ext)
        {
            RegistryKey unnamedNode = null;
            RegistryKey shellNode = null;
            RegistryKey menuNode = null;
            RegistryKey openCommandSubKey = null;
            RegistryKey openSubKey = null;
            RegistryKey DefaultIcon = null;
            try
            {
                // When the ProgID is missing, the key that gets created is applicationType + ext.
                // That matches the default value Register wrote for a dangling or new ProgID.
                unnamedNode = Registry.ClassesRoot.OpenSubKey(applicationType, true);
                if (unnamedNode == null)
                {
                    unnamedNode = Registry.ClassesRoot.CreateSubKey(applicationType + ext, RegistryKeyPermissionCheck.ReadWriteSubTree);
                    string classNode = MEFController.PlugInImportController[info.FileExtension].Value.GetType().Assembly.GetName().Name + " Class";
                    unnamedNode.SetValue(null, classNode, RegistryValueKind.String);
                    // A ProgID created here belongs to this program, so the icon and open verb are
                    // written as well. The " Class" default value is the marker Unregister uses to
                    // decide whether it may delete the whole extension.
                    bAppTypeExists = false;
                }

                if (!bAppTypeExists && !String.IsNullOrEmpty(info.IconName))
                {
                    DefaultIcon = unnamedNode.OpenSubKey("DefaultIcon", true);
                    if (DefaultIcon == null)
                    {
                        DefaultIcon = unnamedNode.CreateSubKey("DefaultIcon", RegistryKeyPermissionCheck.ReadWriteSubTree);
                    }

                    // A bare file name, with no backslash, is taken to sit in this library's
                    // folder and is made absolute. A name that contains a backslash is stored
                    // exactly as given.
                    if (info.IconName.IndexOf('\\') == -1)
                    {
                        string iconPath = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), info.IconName);
                        DefaultIcon.SetValue(null, iconPath, RegistryValueKind.String);
                    }
                    else
                    {
                        DefaultIcon.SetValue(null, info.IconName, RegistryValueKind.String);
                    }
                }

                shellNode = unnamedNode.OpenSubKey("Shell", true);
                if (shellNode == null)
                {
                    shellNode = unnamedNode.CreateSubKey("Shell", RegistryKeyPermissionCheck.ReadWriteSubTree);
                }

                // Both paths are quoted so that spaces in the install folder or in the clicked
                // file do not split the arguments. %1 is replaced by the shell with the selected
                // file.
                string openCommand = String.Format(@"""{0}"" ""%1""", Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "FreeLanguageTranslator.exe"));
                if (!bAppTypeExists)
                {
                    Trace.TraceInformation("Setting open and command for '{0}' ", openCommand);
                    openSubKey = shellNode.OpenSubKey("open", true);
                    if (openSubKey == null)
                    {
                        openSubKey = shellNode.CreateSubKey("open", RegistryKeyPermissionCheck.ReadWriteSubTree);
                    }
                    // An "extended" value on the verb shows "open" only when Shift is held during
                    // the right-click.
                    openSubKey.SetValue("extended", "", RegistryValueKind.String);

                    openCommandSubKey = openSubKey.OpenSubKey("command", true);
                    if (openCommandSubKey == null)
                    {
                        openCommandSubKey = openSubKey.CreateSubKey("command", RegistryKeyPermissionCheck.ReadWriteSubTree);
                    }
                    openCommandSubKey.SetValue(null, openCommand, RegistryValueKind.String);
                }

                // With an empty menu name no extra verb is added and "open" becomes the default
                // verb instead, on a ProgID this program owns.
                if (!String.IsNullOrEmpty(shellMenuInfo))
                {
                    Trace.TraceInformation("Setting command for '{0}' ", shellMenuInfo);
                    menuNode = shellNode.OpenSubKey(shellMenuInfo, true);
                    if (menuNode == null)
                    {
                        menuNode = shellNode.CreateSubKey(shellMenuInfo, RegistryKeyPermissionCheck.ReadWriteSubTree);
                    }
                    menuNode.SetValue(null, info.ContextMenuText, RegistryValueKind.String);

                    if (!bAppTypeExists)
                    {
                        // The default value of Shell picks the verb run on double-click. It is set
                        // only on a ProgID this program owns, so another program's double-click
                        // action stays as it was.
                        shellNode.SetValue(null, shellMenuInfo, RegistryValueKind.String);
                    }
                    // The open command key is closed before the variable is reused for the menu
                    // command; otherwise that handle would never be closed in finally.
                    if (openCommandSubKey != null)
                    {
                        openCommandSubKey.Close();
                    }
                    openCommandSubKey = menuNode.OpenSubKey("command", true);
                    if (openCommandSubKey == null)
                    {
                        openCommandSubKey = menuNode.CreateSubKey("command", RegistryKeyPermissionCheck.ReadWriteSubTree);
                    }
                    // The menu verb runs the same command line as open.
                    openCommandSubKey.SetValue(null, openCommand, RegistryValueKind.String);

                }
                else if (!bAppTypeExists)
                {
                    Trace.TraceInformation("Setting null for open");
                    shellNode.SetValue(null, "open", RegistryValueKind.String);
                }
                return true;
            }
            catch (Exception e)
            {
                Trace.TraceError("'{0}' in AddExtShellSettings because {1}", e.StackTrace, e.Message);
                return false;
            }
            finally
            {
                Trace.Flush();
                // Keys are closed child first.
                if (openCommandSubKey != null)
                {
                    openCommandSubKey.Close();
                }
                if (openSubKey != null)
                {
                    openSubKey.Close();
                }
                if (menuNode != null)
                {
                    menuNode.Close();
                }

                if (DefaultIcon != null)
                {
                    DefaultIcon.Close();
                }
                if (shellNode != null)
                {
                    shellNode.Close();
                }
                if (unnamedNode != null)
                {
                    unnamedNode.Close();
                }
            }
        }


        /// <summary>
        /// info must be the same extension string the plug-in is indexed by, because it is used
        /// both for splitting and for the controller lookup. Errors on one extension are traced and
        /// the loop moves on to the next.
        /// </summary>
        public static bool Unregister(string info, string shellMenuInfo = "Translate")
        {
            if (string.IsNullOrEmpty(info))
            {
                Trace.TraceError("info is null in Unregister");
                return false;
            }
            Trace.TraceInformation("info ='{0}' defaultSelection = {1}", info, shellMenuInfo);
            string appType = null;
            try
            {
                bool mustRemove = false;
                string[] extensions = info.Replace("*.", ".").Replace(" ", "").Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                foreach (string ext in extensions)
                {
                    RegistryKey key = null;
                    appType = null;
                    // each extension is judged on its own
                    mustRemove = false;
                    try
                    {
                        key = Registry.ClassesRoot.OpenSubKey(ext, true);
                        if (key == null)
                        {
                            continue;
                        }
                        try
                        {
                            using (RegistryKey owpKey = Registry.ClassesRoot.OpenSubKey(ext + @"\OpenWithProgIds", false))
                            {
                                if (owpKey != null)
                                {
                                    string[] appKeys = owpKey.GetValueNames();
                                    // http://stackoverflow.com/questions/629022/how-do-i-get-the-value-of-the-default-registry-key
                                    // http://stackoverflow.com/questions/688475/detect-if-given-registry-value-is-default
                                    string[] appTypes = appKeys.Where((v) => owpKey.GetValueKind(v) == RegistryValueKind.None).ToArray();
                                    if (appTypes.Length > 0)
                                    {
                                        appType = appTypes[0];
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }

                        // The fallback is the same as in Register, so the same ProgID is found
                        // that the verbs were written to.
                        if (appType == null)
                        {
                            appType = key.GetValue(null) as string;
                        }
                        // An extension with no ProgID has nothing of this program's to remove.
                        if (String.IsNullOrEmpty(appType))
                        {
                            continue;
                        }
                        RegistryKey rk = Registry.ClassesRoot.OpenSubKey(appType, true);
                        if (rk != null)
                        {
                            string val = rk.GetValue(null) as string;
                            // A ProgID carrying this program's " Class" marker was created here,
                            // so the whole ProgID and later the extension key are deleted. For any
                            // other ProgID, only the menu verb under it is removed.
                            if (val == MEFController.PlugInImportController[info].Value.GetType().Assembly.GetName().Name + " Class")
                            {
                                mustRemove = true;
                            }
                            else
                            {
                                appType = string.Format(@"{0}\shell\{1}", appType, shellMenuInfo);
                                mustRemove = false;
                            }
                            rk.Close();
                            // http://support.microsoft.com/kb/828134 
                            Trace.TraceInformation("Unreg by deleteing registry '{0}' ", shellMenuInfo);
                            // Passing false means a missing subtree is not treated as an error.
                            Registry.ClassesRoot.DeleteSubKeyTree(appType, false);
                        }
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError("for '{0}' there was an err {1}", ext, e.Message);
                    }
                    finally
                    {
                        if (key != null)
                        {
                            key.Close();
                        }
                    }

                    // This runs after key is closed in finally, because a subtree cannot be
                    // deleted cleanly while a handle to it is still open.
                    if (    mustRemove)
                    {
                        Trace.TraceInformation("Unreg by deleteing registry '{0}' ", ext);
                        Registry.ClassesRoot.DeleteSubKeyTree(ext, false);
                    }
                }
            }
            catch (Exception e)
            {
                Trace.TraceError("'{0}' failed to start because {1}", e.StackTrace, e.Message);
                return false;
            }
            finally
            {
                Trace.Flush();
            }
            return true;

        }

        /// <summary>
        /// Adds a verb to the context menu of every folder, running the program with the folder
        /// path. Both keys are created when missing, so repeated calls only overwrite the text and
        /// the command.
        /// </summary>
        public static bool AddFolderShellSettings(string contextMenuText, string shellMenuInfo)
        {
            RegistryKey shellRegKey = null;
            RegistryKey shellKey = null;
            try
            {
                string key = string.Format(@"Folder\shell\{0}", shellMenuInfo);
                shellRegKey = Registry.ClassesRoot.OpenSubKey(key, true);
                if (shellRegKey == null)
                {
                    shellRegKey = Registry.ClassesRoot.CreateSubKey(key);
                }
                if (shellRegKey != null)
                {
                    // The empty value name is the key's default value, which explorer shows as the
                    // menu text.
                    shellRegKey.SetValue("", contextMenuText);
                }
                else
                {
                    return false;
                }

                shellKey = Registry.ClassesRoot.OpenSubKey(key + @"\command", true);

                string command = String.Format(@"""{0}"" ""%1""", Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "FreeLanguageTranslator.exe"));

                if (shellKey == null)
                {
                    shellKey = Registry.ClassesRoot.CreateSubKey(key + @"\command");
                }
                if (shellKey != null)
                {
                    shellKey.SetValue("", command);
                }
                else
                {
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                Trace.TraceError("'{0}' in AddFolderShellSettings because {1}", e.StackTrace, e.Message);
                return false;
            }
            finally
            {
                Trace.Flush();
                if (shellRegKey != null)
                {
                    shellRegKey.Close();
                }
                if (shellKey != null)
                {
                    shellKey.Close();
                }
            }
        }

        /// <summary>
        /// Passing true makes a missing verb throw, so removing a verb that was never added returns
        /// false.
        /// </summary>
        public static bool RemoveFolderShellSettings(string shellMenuInfo)
        {

            try
            {
                string key = string.Format(@"Folder\shell\{0}", shellMenuInfo);
                // DeleteSubKeyTree also removes the command subkey in a single call.
                Registry.ClassesRoot.DeleteSubKeyTree(key, true);
                //http://support.microsoft.com/kb/828134 
                return true;
            }
            catch (Exception e)
            {
                Trace.TraceError("'{0}' in RemoveFolderShellSettings because {1}", e.StackTrace, e.Message);
                return false;
            }
            finally
            {
                Trace.Flush();
            }

        }


        #endregion
    }
}
