/*
 * Keeps application settings under the current user's registry hive: a version string, a default
 * plugin directory and named lists of plugin directories and assembly files. The scalar getters
 * give null when the key or value is absent, the list getters give an empty sequence when their
 * key is absent and keep only entries whose directory or file still exists. Any exception is
 * written to Trace and swallowed, so getters then return null and the Add methods return false.
 * The default directory is stored as a value inside the same key as the named directories, so
 * PlugInDirectories also yields it whenever that directory exists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace CommonUtils
{
    public static class PersistedSharedData
    {
        #region constant strings
        /// <summary>
        /// Relative to HKEY_CURRENT_USER; the other key paths below are subkeys of this one.
        /// </summary>
        internal const string _registryVersionInfo = @"Software\FreeLanguageTranslator";
        internal const string _registryVersionValue = "Version";

        /// <summary>
        /// Holds the named plugin directories and also the default-directory value.
        /// </summary>
        internal const string _registryDirectoriesKeyInfo = @"Software\FreeLanguageTranslator\PlugInLocations\Directories";
        internal const string _registryDefaultPlugInLocation = "Default PlugIn Directory";

        /// <summary>
        /// Each value maps a caller-chosen name to the path of an assembly file.
        /// </summary>
        internal const string _registryAssembliesKeyInfo = @"Software\FreeLanguageTranslator\PlugInLocations\Assemblies"; 
        #endregion

        #region default plugin info
        /// <summary>
        /// Accesses the default directory to store plugins
        /// </summary>
        public static string DefaultPlugInDirectory
        {
            // "as string" also turns a value of any other registry kind into null, not just a
            // missing one.
            get
            {
                try
                {
                    RegistryKey appKey = Registry.CurrentUser.OpenSubKey(_registryDirectoriesKeyInfo);
                    if (appKey == null)
                        return null;

                    string defaultPlugInLocation = appKey.GetValue(_registryDefaultPlugInLocation) as string;
                    // Close the registry handler.
                    appKey.Close();

                    return defaultPlugInLocation;
                }
                catch (Exception ex)
                {
                    // Logs the stack trace first and the message second, the same format used by
                    // every handler in this class.
                    Trace.TraceError("'{0}' failed to start because {1}", new object[] { ex.StackTrace, ex.Message });
                    return null;
                }
                finally
                {
                    // Runs on every path, including the early return of null when the key is
                    // absent.
                    Trace.Flush();
                }
            }
            // A null value makes SetValue throw, which is caught and logged here, leaving the
            // stored value unchanged.
            set
            {
                try
                {
                    //open the key for writing, create it if it does not exist
                    RegistryKey appKey = Registry.CurrentUser.OpenSubKey(_registryDirectoriesKeyInfo, true);
                    // CreateSubKey returns a writable key, so SetValue works whether the key was
                    // opened or created.
                    if (appKey == null)
                        appKey = Registry.CurrentUser.CreateSubKey(_registryDirectoriesKeyInfo, RegistryKeyPermissionCheck.ReadWriteSubTree);
                    appKey.SetValue(_registryDefaultPlugInLocation, value, RegistryValueKind.String);

                    // close the handle
                    appKey.Close();
                }
                catch (Exception ex)
                {
                    Trace.TraceError("'{0}' failed to start because {1}", new object[] { ex.StackTrace, ex.Message });
                }
                finally
                {
                    Trace.Flush();
                }
            }
        }
        #endregion

        #region application versioning
        public static string Version
        {
            get
            {
                try
                {
                    RegistryKey appKey = Registry.CurrentUser.OpenSubKey(_registryVersionInfo);
                    if (appKey == null)
                        return null;

                    string version = appKey.GetValue(_registryVersionValue) as string;
                    // Close the registry handler.
                    appKey.Close();

                    return version;
                }
                catch (Exception ex)
                {
                    Trace.TraceError("'{0}' failed to start because {1}", new object[] { ex.StackTrace, ex.Message });
                    return null;
                }
                finally
                {
                    Trace.Flush();
                }
            }
            // Creates the key when missing, closes it and opens it again with write access,
            // because OpenSubKey without the writable flag gives a read-only key.
            set
            {
                try
                {
                    //create the key if it does not exist, then open it for writing
                    RegistryKey appKey = Registry.CurrentUser.OpenSubKey(_registryVersionInfo);
                    if (appKey == null)
                    {
                        appKey = Registry.CurrentUser.CreateSubKey(_registryVersionInfo, RegistryKeyPermissionCheck.ReadWriteSubTree);
                    }
                    appKey.Close();
                    appKey = Registry.CurrentUser.OpenSubKey(_registryVersionInfo, true);
                    appKey.SetValue(_registryVersionValue, value, RegistryValueKind.String);

                    // close the handle
                    appKey.Close();

                }
                catch (Exception ex)
                {
                    Trace.TraceError("'{0}' failed to start because {1}", new object[] { ex.StackTrace, ex.Message });
                }
                finally
                {
                    Trace.Flush();
                }
            }
        }
        #endregion

        #region accessors for plugin locations
        /// <summary>
        /// acessors to store plugin directory locations
        /// </summary>
        public static IEnumerable<string> PlugInDirectories
        {
            // Each value counts only when it is a non-empty string naming an existing directory;
            // e.g. three stored values, one pointing at a deleted folder, yield two paths.
            get
            {
                try
                {
                    RegistryKey appKey = Registry.CurrentUser.OpenSubKey(_registryDirectoriesKeyInfo);
                    if (appKey == null)
                        return Enumerable.Empty<string>();

                    string[] keyValues = appKey.GetValueNames();

                    // get the all of the value names in the key (which should be all custom plugin locations)
                    List<string> categories = new List<string>(keyValues.Length);
                    for (int i = 0; i < keyValues.Length; ++i)
                    {
                        // fetch any directories that exist
                        string dir = appKey.GetValue(keyValues[i]) as string;
                        if (string.IsNullOrEmpty(dir) == false && Directory.Exists(dir))
                            categories.Add(dir);
                    }

                    // Close the registry handler.
                    appKey.Close();

                    return categories;
                }
                catch (Exception ex)
                {
                    Trace.TraceError("'{0}' failed to start because {1}", new object[] { ex.StackTrace, ex.Message });
                    // Unlike the empty sequence for a missing key, a failure yields null, which
                    // callers enumerating the result must allow for.
                    return null;
                }
                finally
                {
                    Trace.Flush();
                }
            }
        }

        /// <summary>
        /// Writes location under the value name; an existing value with the same name is replaced.
        /// Returns true on success, false after logging a failure.
        /// </summary>
        public static bool AddDirectoryLocation(string name, string location)
        {
            RegistryKey key = null;
            try
            {
                //create the key if it does not exist, then open it for writing
                key = Registry.CurrentUser.OpenSubKey(_registryDirectoriesKeyInfo);
                if (key == null)
                    key = Registry.CurrentUser.CreateSubKey(_registryDirectoriesKeyInfo, RegistryKeyPermissionCheck.ReadWriteSubTree);
                // Reopens with write access; the first handle is closed here, the last in
                // finally.
                key.Close();
                // Reopened writable; the finally block closes whichever handle key holds last.
                key = Registry.CurrentUser.OpenSubKey(_registryDirectoriesKeyInfo, true);

                key.SetValue(name, location, RegistryValueKind.String);
                return true;
            }
            catch (Exception ex)
            {
                Trace.TraceError("'{0}' failed to start because {1}", new object[] { ex.StackTrace, ex.Message });
                return false;
            }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }
        #endregion

        #region accessors for plugin assemblies location
        /// <summary>
        /// acessors to store plugin assembly locations
        /// </summary>
        public static IEnumerable<string> PlugInAssemblies
        {
            // Same filtering as PlugInDirectories, but each path must name an existing file rather
            // than a directory.
            get
            {
                try
                {
                    // open the key for the app
                    RegistryKey appKey = Registry.CurrentUser.OpenSubKey(_registryAssembliesKeyInfo);
                    if (appKey == null)
                        return Enumerable.Empty<string>();

                    // get the all of the value names in the key (which should be all custom plugin locations)
                    string[] keyValues = appKey.GetValueNames();
                    List<string> categories = new List<string>(keyValues.Length);
                    for (int i = 0; i < keyValues.Length; ++i)
                    {
                        // fetch any assemblies that exist
                        string dir = appKey.GetValue(keyValues[i]) as string;
                        if (string.IsNullOrEmpty(dir) == false && File.Exists(dir))
                            categories.Add(dir);
                    }

                    // Close the registry handler.
                    appKey.Close();

                    return categories;
                }
                catch (Exception ex)
                {
                    Trace.TraceError("'{0}' failed to start because {1}", new object[] { ex.StackTrace, ex.Message });
                    return null;
                }
                finally
                {
                    Trace.Flush();
                }
            }
        }

        /// <summary>
        /// Same create, reopen and write sequence as AddDirectoryLocation, applied to the
        /// assemblies key, and it also flushes Trace on every exit.
        /// </summary>
        public static bool AddAssemblyLocation(string name, string location)
        {
            RegistryKey key = null;
            try
            {
                //create the key if it does not exist, then open it for writing
                key = Registry.CurrentUser.OpenSubKey(_registryAssembliesKeyInfo);
                if (key == null)
                    key = Registry.CurrentUser.CreateSubKey(_registryAssembliesKeyInfo, RegistryKeyPermissionCheck.ReadWriteSubTree);
                key.Close();
                key = Registry.CurrentUser.OpenSubKey(_registryAssembliesKeyInfo, true);

                key.SetValue(name, location, RegistryValueKind.String);
                return true;
            }
            catch (Exception ex)
            {
                Trace.TraceError("'{0}' failed to start because {1}", new object[] { ex.StackTrace, ex.Message });
                return false;
            }
            finally
            {
                Trace.Flush();
                if (key != null)
                    key.Close();
            }
        }
        #endregion
    }
}
