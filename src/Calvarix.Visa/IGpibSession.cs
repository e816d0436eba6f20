using System;

namespace Calvarix.Visa
{
    /// <summary>Provides high-level VI_ATTR_XXX attributes for GPIB sessions.</summary>
    public interface IGpibSession :
        IMessageBasedSession
    {
        /// <summary>Gets or sets whether to use the hardware to transfer data.</summary>
        bool AllowDma { get; set; }

        /// <summary>Gets the primary address.</summary>
        short PrimaryAddress { get; }

        /// <summary>
        /// Gets or sets whether this session should re-address after transfers. 
        /// </summary>
        bool ReaddressingEnabled { get; set; }

        /// <summary>Gets the remote programming enable (REN) control line.</summary>
        LineState RenState { get; }

        /// <summary>Gets the secondary address.</summary>
        short SecondaryAddress { get; }

        /// <summary>Gets or sets whether to automatically issue a device clear command before an addressing or low-level unaddressing command.</summary>
        bool UnaddressingEnabled { get; set; }

        /// <summary>Runs a hardware remote local control code sequence according to the specified mode given as a <see cref="RemoteLocalMode"/>.</summary>
        /// <param name="mode">Specifies which REN control line mode to use.</param>
        /// <exception cref="NotSupportedException">Failed to run in the specific configuration.</exception>
        void SendRemoteLocalCommand(RemoteLocalMode mode);

        /// <summary>Runs a hardware remote local control code sequence according to the specified mode.</summary>
        /// <param name="mode">Specifies which device-specific REN control line mode to use.</param>
        /// <exception cref="NotSupportedException">Failed to run in the specific configuration.</exception>
        void SendRemoteLocalCommand(GpibInstrumentRemoteLocalMode mode);
    }
}
