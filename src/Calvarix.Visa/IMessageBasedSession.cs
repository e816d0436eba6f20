namespace Calvarix.Visa
{
    /// <summary>A session to a message-based resource.</summary>
    public interface IMessageBasedSession :
        IVisaSession
    {
        /// <summary>Gets the interface type of the resource.</summary>
        HardwareInterfaceType HardwareInterfaceType { get; }

        /// <summary>Gets the resource class, for example INSTR or SOCKET.</summary>
        string ResourceClass { get; }

        /// <summary>Gets or sets whether a read ends when the termination character is received.</summary>
        bool TerminationCharacterEnabled { get; set; }

        /// <summary>Gets or sets whether a write ends its message with END.</summary>
        bool SendEndEnabled { get; set; }

        /// <summary>Gets the unformatted I/O of this session.</summary>
        IMessageBasedRawIO RawIO { get; }
    }
}
