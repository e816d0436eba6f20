namespace Calvarix.Visa
{
    /// <summary>Specifies how a resource was opened.</summary>
    public enum ResourceOpenStatus
    {
        /// <summary>The open status is not known.</summary>
        Unknown = 0
    }
}
