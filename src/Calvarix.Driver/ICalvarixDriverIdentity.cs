using System;

namespace Calvarix.Driver
{
    /// <summary>
    /// Returns identification information about the driver.
    /// This may be incorporated into the ICalvarixDriver interface in a future version.
    /// </summary>
    public interface ICalvarixDriverIdentity : ICalvarixComponentIdentity
    {
        /// <summary>
        /// Contains the manufacturer name of the instrument.
        /// </summary>
        String InstrumentManufacturer { get; }

        /// <summary>
        /// Contains the model number or name of the instrument.
        /// </summary>
        String InstrumentModel { get; }

        /// <summary>
        /// Contains firmware revision information about the instrument.
        /// </summary>
        String InstrumentFirmwareRevision { get; }

        /// <summary>
        /// Contains an identifier that designates the specific driver. This is typically the class name (e.g. CalvarixScope).
        /// </summary>
        String Identifier { get; }        

        /// <summary>
        /// Contains the interchangeability major version number. The driver complies with the interchangeability specifications that are version Specification Version.
        /// </summary>
        Int32 SpecificationMajorVersion { get; }

        /// <summary>
        /// Contains the interchangeability minor version number. The driver complies with the interchangeability specifications that are version Specification Version.
        /// </summary>
        Int32 SpecificationMinorVersion { get; }

        /// <summary>
        /// Return an array of supported instrument models.
        /// </summary>
        /// <returns>An array of strings that contain valid values for InstrumentModel.</returns>
        String[] GetSupportedInstrumentModels();

        /// <summary>
        /// Return an array of supported group capabilities. The strings should be in the form $driverNameSpace$.$groupName$ (e.g. Calvarix.ICalvarixOscilloscope).
        /// This helps indicate to the environment (CalvarixShell) support that this driver offers support for group instrument functionality (i.e. CalvarixOscilloscope, CalvarixScope, CalvarixDCPower etc)
        /// </summary>
        String[] GetGroupCapabilities();
    }
}
