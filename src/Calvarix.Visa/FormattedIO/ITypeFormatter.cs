using System;

namespace Calvarix.Visa.FormattedIO
{
    /// <summary>Formats the caller's own types for <see cref="MessageBasedFormattedIO"/>.</summary>
    public interface ITypeFormatter
    {
        /// <summary>Returns whether this formatter handles <paramref name="type"/>.</summary>
        bool IsSupported(Type type);

        /// <summary>Returns the text sent for <paramref name="value"/>.</summary>
        string ToString(object value);
    }
}
