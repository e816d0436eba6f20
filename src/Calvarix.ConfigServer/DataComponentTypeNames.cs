namespace Calvarix.ConfigServer
{
    /// <summary>
    /// Defines string constants for the DataComponentType of a DataComponent.
    /// </summary>
    public static class DataComponentTypeNames
    {
        public const string Structure = @"Structure";
        public const string Integer = @"Integer";
        public const string Real = @"Real";
        public const string Boolean = @"Boolean";
        public const string String = @"String";
        public const string APIReference = @"APIReference";
    }
}
