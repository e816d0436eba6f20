using System;
using System.Runtime.Serialization;

namespace Calvarix.Visa
{
    /// <summary>
    /// Defines a VISA operation exception.
    /// </summary>
    [Serializable]
    public class VisaException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the VisaException class.
        /// </summary>
        public VisaException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the VisaException class with a specified error message.
        /// </summary>
        public VisaException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the VisaException class with a specified error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        public VisaException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Defines a class for serializing and deserializing a VisaException class.
        /// </summary>
        protected VisaException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
