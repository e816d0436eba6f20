using System;
using System.Runtime.Serialization;
using System.Globalization;

namespace Calvarix.Visa
{
    /// <exclude />
    [Serializable()]
    public class TypeFormatterException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TypeFormatterException"/> class.
        /// </summary>
        public TypeFormatterException()
            : this(innerException: null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeFormatterException"/> class with
        /// an inner exception.
        /// </summary>
        /// <param name="innerException">The exception instance that causes the current exception.</param>
        public TypeFormatterException(Exception innerException)
            : this(string.Empty, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeFormatterException"/> class.
        /// </summary>
        /// <param name="type">Type that could not be formatted or parsed.</param>
        public TypeFormatterException(Type type)
            : this(type, (Exception)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeFormatterException"/> class.
        /// </summary>
        /// <param name="type">Type that could not be formatted or parsed.</param>
        /// <param name="innerException">The exception instance that causes the current exception.</param>
        public TypeFormatterException(Type type, Exception innerException)
            : this(type, string.Empty, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeFormatterException"/> class.
        /// </summary>
        /// <param name="type">Type that could not be formatted or parsed.</param>
        /// <param name="instrumentResponse">Data returned by the instrument which could not be parsed.</param>
        public TypeFormatterException(Type type, string instrumentResponse)
            : this(type, instrumentResponse, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeFormatterException"/> class.
        /// </summary>
        /// <param name="type">Type that could not be formatted or parsed.</param>
        /// <param name="instrumentResponse">Data returned by the instrument which could not be parsed.</param>
        /// <param name="innerException">The exception instance that causes the current exception.</param>
        public TypeFormatterException(Type type, string instrumentResponse, Exception innerException)
            : base(string.Empty, innerException)
        {
            // A null type is rejected here because FormatMessage reads its Namespace and Name; the
            // check runs after the base constructor has already been called.
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            // The text is kept in Data rather than passed to the base constructor, because
            // FormatMessage is an instance method and cannot be called before base runs. The
            // Message override reads it back from this key.
            Data["message"] = FormatMessage(type, instrumentResponse);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeFormatterException"/> class.
        /// </summary>
        /// <param name="obj">Object that could not be formatted or parsed.</param>
        public TypeFormatterException(object obj)
            : this(obj.GetType(), string.Empty, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeFormatterException"/> class.
        /// </summary>
        /// <param name="obj">Object that could not be formatted or parsed.</param>
        /// <param name="innerException">The exception instance that causes the current exception.</param>
        public TypeFormatterException(object obj, Exception innerException)
            : this(obj.GetType(), string.Empty, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeFormatterException"/> class.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="args">One or more objects to format.</param>
        public TypeFormatterException(string message, params object[] args)
            : this(message, null, args)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeFormatterException"/> class.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception instance that causes the current exception.</param>
        /// <param name="args">One or more objects to format.</param>
        public TypeFormatterException(string message, Exception innerException, params object[] args)
            : base(string.Format(CultureInfo.CurrentCulture, message, args), innerException)
        {
        }
        
        /// <summary>
        /// Serialization constructor.
        /// </summary>
        /// <param name="info">Holds the serialized object data.</param>
        /// <param name="context">Contains the contextual information about the source or destination of the exception.</param>
        protected TypeFormatterException(SerializationInfo info, StreamingContext context) : 
			base(info, context)
        {
        }

        /// <summary>
        /// An empty or null response selects the command-mapping text; any other response selects
        /// the response-mapping text, which quotes the response first.
        /// </summary>
        private string FormatMessage(Type type, string instrumentResponse)
        {
            if (!String.IsNullOrEmpty(instrumentResponse))
            {
                // Both texts use CurrentCulture, so the message follows the caller's culture
                // rather than a fixed one.
                return String.Format(CultureInfo.CurrentCulture,
                    "Could not find a mapping for instrument response {0} for type {1}.{2}.",
                    instrumentResponse, type.Namespace, type.Name);
            }

            return String.Format(CultureInfo.CurrentCulture,
                "Could not find instrument command mapping for type {0}.{1}.", type.Namespace, type.Name);
        }

        /// <summary>
        /// Gets the error message that explains the reason for the exception.
        /// </summary>
        /// <value>
        /// The message that describes the current exception.
        /// </value>
        public override string Message
        {
            get
            {
                // Data holds no "message" entry for the constructors that format their own text or
                // for a deserialized instance, so those fall back to base.Message.
                string message = (string)Data["message"];
                return message ?? base.Message;
            }
        }
    }
}
