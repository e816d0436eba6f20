using System;

namespace Calvarix.Driver
{
    /// <summary>
    /// Lock is an object returned by the Lock method of ICalvarixDriverUtility. This object should be disposed when you want to unlock, however, calling Unlock is also valid.
    /// If an exception is thrown in the process of attaining the lock (thread could be deadlocked) then the lock object will be null.
    /// </summary>
    public interface ICalvarixDriverLock : IDisposable
    {
        /// <summary>
        /// Unlocks the CalvarixDriver.
        /// </summary>
        void Unlock();
    }
}
