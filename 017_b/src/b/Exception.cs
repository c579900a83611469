/*
 * Declares an internal exception type with no members of its own. Its three constructors pass a
 * message, an inner exception or serialization data straight to System.Exception, and the
 * protected one supports deserialization.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace b
{
    #pragma warning disable 1591

    [Serializable]
    internal class Exception : System.Exception
    {
        #region Constructors

        protected Exception(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public Exception(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        public Exception(string message)
            : base(message)
        {
        }

        #endregion
    }

    #pragma warning restore 1591
}
