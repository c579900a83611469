/*
 * Extends ModuleLoadException with a nested exception kept beside the usual inner one. The public
 * constructor sets it, and GetObjectData writes it to serialization data under the key
 * NestedException. The protected constructor reads it back under that same key, so the two keys
 * must stay in sync. ToString lays out the type, message, inner and nested exceptions in one block
 * of text.
 */
using System;
using System.Runtime.Serialization;
using System.Security;

namespace b
{
    #pragma warning disable 1591

    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        #region Fields

        /// <summary>
        /// The placeholders are {0} type, {1} message, {2} inner exception text and {3} nested
        /// exception text, with the last two sections framed by start and end markers.
        /// </summary>
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
        private System.Exception _nestedException;

        #endregion

        #region Constructors

        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.NestedException = (System.Exception)info.GetValue("NestedException", typeof(System.Exception));
        }

        public ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException) : base(message, innerException)
        {
            this.NestedException = nestedException;
        }

        #endregion 

        #region Properties

        public System.Exception NestedException
        {
            get { return _nestedException; }
            set { _nestedException = value; }
        }

        #endregion

        #region Methods

        public override string ToString()
        {
            string innerExceptionString = (this.InnerException == null) ? string.Empty : this.InnerException.ToString();
            string nestedExceptionString = (this.NestedException == null) ? string.Empty : this.NestedException.ToString();
            // A null message, inner or nested exception becomes an empty string. For example, with
            // no nested exception the nested section is left empty between its markers.
            return string.Format(formatString, this.GetType(), this.Message == null ? string.Empty : this.Message, innerExceptionString, nestedExceptionString);
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // It is stored with type System.Exception, matching the type and key that the
            // deserializing constructor passes to GetValue.
            info.AddValue("NestedException", this.NestedException, typeof(System.Exception));
        }

        #endregion
    }

    #pragma warning restore 1591
}
