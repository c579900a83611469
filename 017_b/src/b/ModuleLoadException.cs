/*
 * Declares an exception type for a C++ module that failed to load. Its constructors forward to
 * System.Exception, and Nested supplies fixed message text.
 */
using System;
using System.Runtime.Serialization;

namespace b
{
    [Serializable]
    #pragma warning disable 1591
    internal class ModuleLoadException : System.Exception
    {
        #region Fields

        /// <summary>
        /// The trailing newline separates this text from whatever follows it when the two are
        /// concatenated.
        /// </summary>
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        #endregion

        #region Constructors

        protected ModuleLoadException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public ModuleLoadException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        public ModuleLoadException(string message)
            : base(message)
        {
        }

        #endregion
    }

    #pragma warning restore 1591
}
