/*
 * Declares an exception type with no message of its own. The parameterless constructor keeps the
 * System.Exception defaults, and the protected constructor restores an instance from serialization
 * data.
 */
using System;
using System.Runtime.Serialization;

namespace b
{
    #pragma warning disable 1591

    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : System.Exception
    {
        #region Constructors

        protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public OpenMPWithMultipleAppdomainsException()
        {
        }

        #endregion
    }

    #pragma warning restore 1591
}
