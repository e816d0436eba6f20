namespace Calvarix.Visa
{
    /// <summary>Specifies whether we are assigned as a listener, talker, or not addressed at all.</summary>
    public enum GpibAddressedState
    {
        /// <summary>Specifies that we are not currently a listener or talker.</summary>
        Unaddressed = 0,
        /// <summary>Specifies that we are currently a talker.</summary>
        Talker = 1,
        /// <summary>Specifies that we are currently a listener.</summary>
        Listener = 2
    }
}
