using System;

namespace Calvarix.Visa
{
    /// <summary>A session to a VISA resource, as returned by an <see cref="IResourceManager"/>.</summary>
    public interface IVisaSession :
        IDisposable
    {
    }
}
