/*
 * Exposes an embedded gzip resource as decompressed text through a StreamReader over a GZipStream.
 * Dispose disposes the decompression stream and the raw resource stream once, guarded by
 * m_disposed.
 */
using System.IO;
using System.IO.Compression;
using System.Reflection;

namespace Zaldato.Dispatcher.Helpers
{
    /// <summary>
    /// A helper class for open a StreamReader to a gz file that is embedded as an assembly resource.
    /// </summary>
    public class GZipResourceStream : StreamReader
    {
        /// <summary>
        /// GetCallingAssembly resolves to the assembly of the code calling this constructor.
        /// </summary>
        public GZipResourceStream(string name) : base(CreateStream(Assembly.GetCallingAssembly(), name)) { }

        public GZipResourceStream(Assembly assembly, string name) : base(CreateStream(assembly, name)) { }

        private static GZipStream CreateStream(Assembly assembly, string name)
        {
            return new GZipStream(assembly.GetManifestResourceStream(name), CompressionMode.Decompress);
        }

        private bool m_disposed = false;

        protected override void Dispose(bool disposing)
        {
            // Both streams are taken before base.Dispose so they are still at hand to dispose
            // afterwards.
            var gzstream = BaseStream as GZipStream;
            var stream = gzstream?.BaseStream;
            base.Dispose(disposing);
            if (!m_disposed)
            {
                if (disposing)
                {
                    gzstream?.Dispose();
                    stream?.Dispose();
                }
                m_disposed = true;
            }
        }
    }
}
