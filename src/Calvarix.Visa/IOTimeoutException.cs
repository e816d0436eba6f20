using System;
using System.Runtime.Serialization;

namespace Calvarix.Visa
{
    /// <summary>
    /// Defines a VISA operation IO timeout exception.
    /// </summary>
    [Serializable]
    public class IOTimeoutException : VisaException, ISerializable
    {
        /// <summary>
        /// The serialization key for <see cref="ActualCount"/>.
        /// </summary>
        private const string ActualCountSerializationKey = "IOTimeoutException.ActualCount";

        /// <summary>
        /// The serialization key for <see cref="ActualData"/>.
        /// </summary>
        private const string ActualDataSerializationKey = "IOTimeoutException.ActualData";

        /// <summary>
        /// Initializes a new instance of the IOTimeoutException class with a 
        /// specified actual count and data.
        /// </summary>
        /// <param name="actualCount">The number of bytes transferred when the IO timeout exception occurred.</param>
        /// <param name="actualData">The data transferred when the IO timeout exception occurred.</param>
        public IOTimeoutException(long actualCount, byte[] actualData)
        {
            this.ActualCount = actualCount;
            this.ActualData = actualData;
        }

        /// <summary>
        /// Initializes a new instance of the IOTimeoutException class with a 
        /// specified actual count and data and a specified error message.
        /// count.
        /// </summary>
        /// <param name="actualCount">The number of bytes transferred when the IO timeout exception occurred.</param>
        /// <param name="actualData">The data transferred when the IO timeout exception occurred.</param>
        /// <param name="message">The message that describes the error.</param>
        public IOTimeoutException(long actualCount, byte[] actualData, string message) : base(message)
        {
            this.ActualCount = actualCount;
            this.ActualData = actualData;
        }

        /// <summary>
        /// Initializes a new instance of the IOTimeoutException class with a 
        /// specified actual count and data, a specified error message, a and a
        /// a reference to the inner exception that is the cause of this 
        /// exception.
        /// </summary>
        /// <param name="actualCount">The number of bytes transferred when the IO timeout exception occurred.</param>
        /// <param name="actualData">The data transferred when the IO timeout exception occurred.</param>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
        public IOTimeoutException(long actualCount, byte[] actualData, string message, Exception innerException)
            : base(message, innerException)
        {
            this.ActualCount = actualCount;
            this.ActualData = actualData;
        }

        /// <summary>
        /// Defines a class for serializing and deserializing a
        /// <see cref="IOTimeoutException" /></summary>
        /// <param name="info">
        /// The serialization info.
        /// </param>
        /// <param name="context">
        /// The streaming context
        /// </param>
        protected IOTimeoutException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The keys must match those written in GetObjectData, or deserialization throws
            // SerializationException.
            this.ActualCount = (long)info.GetValue(ActualCountSerializationKey, typeof(long));
            this.ActualData = (byte[])info.GetValue(ActualDataSerializationKey, typeof(byte[]));
        }

        #region Serialization Methods

        /// <summary>
        /// Sets the <see cref="SerializationInfo"/> with information about the exception.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is written first so Exception fields round-trip together with the
            // extra count and data.
            base.GetObjectData(info, context);
            info.AddValue(ActualCountSerializationKey, this.ActualCount, typeof(long));
            info.AddValue(ActualDataSerializationKey, this.ActualData, typeof(byte[]));
        }

        #endregion Serialization Methods

        #region Public Properties

        /// <summary>
        /// Gets and sets the number of bytes transferred when the IOTimeoutException occurred.
        /// </summary>
        public long ActualCount { get; protected set; }

        /// <summary>
        /// Gets and sets the data transferred when the IOTimeoutException occurred.
        /// </summary>
        public byte[] ActualData { get; protected set; }

        #endregion Public Properties
    }
}
