namespace Calvarix.Visa.ConflictManager
{
    /// <summary>Specifies the API of a VISA implementation; stored as a short in the conflict table.</summary>
    public enum ApiType : short
    {
        /// <summary>The .NET API.</summary>
        DotNet = 0
    }
}
