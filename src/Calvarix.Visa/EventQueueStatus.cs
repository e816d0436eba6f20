namespace Calvarix.Visa
{
    /// <summary>Specifies VISA event queue status.</summary>
    public enum EventQueueStatus
    {
        /// <summary>Specifies the queue is empty.</summary>
        Empty = 0,
        /// <summary>Specifies the queue is not empty.</summary>
        NotEmpty = 1,
        /// <summary>Specifies the queue overflowed.</summary>
        Overflowed = 2
    }
}
