using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace CommonUtils
{
    /// <summary>    
    /// Loads the text import controller plugin on first use.
    /// Parts are taken from the main executable, from this library and from
    /// all assemblies in the application folder.
    /// </summary>
    /// 
    public class MEFController
    {
        /// <summary>
        /// The single instance is created when the type is first used; the private constructor
        /// keeps others from making more. Access to the container is not synchronised.
        /// </summary>
        private static readonly MEFController _inst = new MEFController();
        private MEFController() { }
        private static MEFController Instance
        {
            get
            {
                return _inst;
            }
        }

        private CompositionContainer _container = null;

        /// <summary>
        /// MEF fills this from the export under the contract name "TextExtractor". The Lazy delays
        /// creating the plug-in controller until Value is first read.
        /// </summary>
        [Import("TextExtractor", typeof(ITextImportController))]
        private Lazy<ITextImportController, Dictionary<string, object>> _PlugInImportController;

        /// <summary>
        /// Builds the container once. If composition fails, the container is set back to null, so
        /// the next access tries the whole load again.
        /// </summary>
        private void CreateMEFParts()
        {
            if (_container != null)
            {
                return;
            }
            AggregateCatalog catalog = new AggregateCatalog();

            // exports from the main executable next to this library
            Assembly callingAssembly = Assembly.GetExecutingAssembly();
            string pathToFreeLangExe = Path.Combine(Path.GetDirectoryName(callingAssembly.Location), "FreeLanguageTranslator.exe");
            
            // A missing executable is only a warning; the library and folder catalogs may still
            // supply the export.
            if (!File.Exists(pathToFreeLangExe))
            {
                Trace.TraceWarning("In CREATE MEF Parts can't get the  caling assemly for {0}", callingAssembly.Location);
            }
            else
            {
                // The executable also lies in the folder, but the DirectoryCatalog only scans
                // *.dll files, so the executable needs its own catalog.
                catalog.Catalogs.Add(new AssemblyCatalog(pathToFreeLangExe));
			}

			// exports from current folder (both this app and all the plugins DLLS); this library
            // lies in that folder too, so it is not added again: a second catalog of it would
            // offer its "TextExtractor" export twice.

            catalog.Catalogs.Add(new DirectoryCatalog(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)));
            // The folder scan loads every DLL beside the program. A DLL that cannot load surfaces
            // as one of the exceptions below.
            Trace.TraceInformation("In CREATE MEF Parts the path is  {0}", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));

            // create the container to get imports from
            _container = new CompositionContainer(catalog);

            // Composition needs exactly one "TextExtractor" export. None or several throw
            // CompositionException, and the import stays null.
            try
            {
                _container.ComposeParts(this);
            }
            catch (CompositionException cex)
            {
                Trace.TraceError("Composition Exception in '{0}'  because {1}", cex.StackTrace, cex.Message);
                // Disposing the container also disposes any parts it has already created.
                _container.Dispose();
                _container = null;
            }
            catch (ReflectionTypeLoadException rex)
            {
                Trace.TraceError("ReflectionTypeLoadException in '{0}'  because {1}", rex.StackTrace, rex.Message);
                _container.Dispose();
                _container = null;
            }
            catch (Exception e)   // catch any other exception - this may be a dodgy plugin or the plugin needs another .dll that doesn't exist
            {             // MUST not throw up to container
                Trace.TraceError("Exception in '{0}'  because {1}", e.StackTrace, e.Message);
                _container.Dispose();
                _container = null;
            }
        }

        /// <summary>
        /// Returns null when no controller was found or composition failed. Register and Unregister
        /// index the result directly, so a null here becomes a traced exception and a false return
        /// there.
        /// </summary>
        public static ITextImportController PlugInImportController
        {
            get
            {
                if (Instance._container == null)
                {
                    Instance.CreateMEFParts();
                }

                if (Instance._PlugInImportController == null)
                {
                    Trace.TraceWarning("_PlugInImportController is null");
                    return null;
                }
                // A null Value is only traced and is still passed on to the caller.
                if (Instance._PlugInImportController.Value == null)
                {
                    Trace.TraceWarning("_PlugInImportController.Value is null");
                     
                }
                return Instance._PlugInImportController.Value;
            }
        }
    }
}
