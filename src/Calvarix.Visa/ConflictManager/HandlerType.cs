namespace Calvarix.Visa.ConflictManager
{
    /// <summary>Specifies how a handler was chosen; stored as a short in the conflict table.</summary>
    public enum HandlerType : short
    {
        /// <summary>The implementation can handle the interface but was not chosen.</summary>
        NotChosen = 0,
        /// <summary>The resource manager chose the implementation.</summary>
        ChosenByResourceManager = 1,
        /// <summary>The user chose the implementation.</summary>
        ChosenByUser = 2
    }
}
