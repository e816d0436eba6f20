using System;

namespace Calvarix.Visa
{
    /// <summary>Specifies the lock type for VISA sessions.</summary>
    [Flags]
    public enum AccessModes
    {
        /// <summary>Specifies that no lock is requested.</summary>
        None = 0,

        /// <summary>Specifies an exclusive lock.</summary>
        ExclusiveLock = 1,

        /// <summary>Specifies to load configuration from an ini file.</summary>
        LoadConfig = 2
    }
}
