using System;
using System.Runtime.Serialization;

namespace Calvarix.Visa
{
    /// <summary>
    /// The exception that is thrown when a VISA error occurs.
    /// </summary>
    [Serializable]
    public class NativeVisaException : VisaException, ISerializable
    {
        /// <summary>
        /// The key is built from the type and property names, so renaming either changes the stored
        /// key and older serialized data will fail to load.
        /// </summary>
        private const string ErrorCodeSerializationKey = nameof(NativeVisaException) + "." + nameof(ErrorCode);
        
        /// <summary>
        /// Initializes a new instance of the <see cref="NativeVisaException"/> class.
        /// </summary>
        /// <param name="errorCode">Specifies the numeric error code returned by the VISA operation that caused this error.</param>
        public NativeVisaException(int errorCode)
        {
            ErrorCode = errorCode;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="NativeVisaException"/> class.
        /// </summary>
        /// <param name="errorCode">Specifies the numeric error code returned by the VISA operation that caused this error.</param>
        /// <param name="message">Specifies a message from the Visa API that terminated the operation.</param>
        public NativeVisaException(int errorCode, string message)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NativeVisaException"/> class.
        /// </summary>
        /// <param name="errorCode">Specifies the numeric error code returned by the VISA operation that caused this error.</param>
        /// <param name="message">Specifies a message from the Visa API that terminated the operation.</param>
        /// <param name="innerException">Specifies an inner exception.</param>
        public NativeVisaException(int errorCode, string message, Exception innerException)
            : base(message, innerException)
        {
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NativeVisaException"/> class.
        /// </summary>
        /// <param name="info">Holds the serialized object data.</param>
        /// <param name="context">Contains the contextual information about the source or destination of the exception.</param>
        protected NativeVisaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The value is read from the key written by GetObjectData; a payload that lacks this
            // key throws.
            ErrorCode = (int)info.GetValue(ErrorCodeSerializationKey, typeof(int));
        }

        /// <summary>
        /// This is an explicit interface implementation. Derived types cannot override it and must
        /// reimplement ISerializable to add their own fields.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // The error code is added after the base data, using the same key the constructor
            // reads.
            info.AddValue(ErrorCodeSerializationKey, ErrorCode, typeof(int));
        }

        /// <summary>
        /// Specifies the numeric error code returned by the VISA operation that caused this error.
        /// </summary>
        public int ErrorCode
        {
            get;
            // The setter is protected so derived types can adjust the code, while it stays
            // read-only to other callers.
            protected set;
        }
    }
}
