using System;

namespace Calvarix.Driver
{
    /// <summary>
    /// This is the main driver interface. The driver will be called into using this at minumum to construct the driver, it returns the main ICalvarixDriverIdentity interface.
    /// </summary>
    public interface ICalvarixDriver : IDisposable, IServiceProvider
    {
        /// <summary>
        /// Returns the main ICalvarixDriverOperation interface of the driver. This contains core functionality and any
        /// instrument specific extensions use hasExtension in UseDriverBase class.
        /// </summary>
        ICalvarixDriverOperation DriverOperation { get; }

        /// <summary>
        /// Returns the main ICalvarixDriverIdentity interface of the driver. At a minimum you should return this interface.
        /// </summary>
        ICalvarixDriverIdentity Identity { get; }

        /// <summary>
        /// Returns the main ICalvarixDriverUtility interface of the driver. This contains core functionality and any
        /// instrument specific extensions use hasExtension in UseDriverBase class.
        /// </summary>
        ICalvarixDriverUtility Utility { get; }

        /// <summary>
        /// Called on client driver close. The driver should cleanup all resources here. It is recommended that the engine also call Dispose if the customer
        /// doesn't call it. To be safe, you may also call Dispose within the driver Close method.
        /// </summary>
        void Close();
    }
}
