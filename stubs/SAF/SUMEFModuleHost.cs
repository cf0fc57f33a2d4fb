// Stand-in for Siemens' SAF MEF module host (Siemens.SAF.Utilities): composes a part with
// the exports of one assembly through MEF (System.ComponentModel.Composition).
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;

namespace Siemens.SAF.Utilities
{
    public class SUMEFModuleHost : IDisposable
    {
        private AssemblyCatalog _catalog;
        private CompositionContainer _container;

        /// <summary>
        /// Composes the part with an assembly catalog of the module; false on any failure.
        /// </summary>
        public bool LoadModuleWithMEF(string assemblyPath, object part)
        {
            try
            {
                _catalog = new AssemblyCatalog(Path.GetFullPath(assemblyPath));
                _container = new CompositionContainer(_catalog);
                _container.ComposeParts(part);
                return true;
            }
            catch (Exception)
            {
                Dispose();
                return false;
            }
        }

        /// <summary>
        /// Releases the container and with it the parts that it created.
        /// </summary>
        public void Dispose()
        {
            _container?.Dispose();
            _container = null;
            _catalog?.Dispose();
            _catalog = null;
        }
    }
}
