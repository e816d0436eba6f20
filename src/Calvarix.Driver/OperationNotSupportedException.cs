using System;

namespace Calvarix.Driver
{
    /// <summary>
    /// Thrown when an operation is not supported, for example for the waveform's data type.
    /// </summary>
    public class OperationNotSupportedException : Exception
    {
        public OperationNotSupportedException(string message, string operationName)
            : base(message)
        {
            OperationName = operationName;
        }

        /// <summary>
        /// The name of the refused operation.
        /// </summary>
        public string OperationName { get; private set; }
    }
}
