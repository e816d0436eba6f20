namespace Calvarix.Visa
{
    /// <summary>Specifies why a read returned.</summary>
    public enum ReadStatus
    {
        /// <summary>The reason is not known.</summary>
        Unknown = 0,
        /// <summary>The END indicator was received.</summary>
        EndReceived = 1,
        /// <summary>The termination character was read.</summary>
        TerminationCharacterEncountered = 2
    }
}
