namespace Calvarix.Visa.ConflictManager
{
    /// <summary>Specifies how the conflict file is flushed; passed as a short.</summary>
    public enum FlushBehavior : short
    {
        /// <summary>Writes the file whether or not the one on disk is newer.</summary>
        OverwriteAlways = 0
    }
}
