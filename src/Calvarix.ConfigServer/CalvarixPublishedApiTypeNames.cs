namespace Calvarix.ConfigServer
{
    /// <summary>
    /// The valid drivers API definitions for this entity.
    /// </summary>
    public static class CalvarixPublishedApiTypeNames
    {
        /// <summary>CALVARIX-COM driver</summary>
        public static string CalvarixCom = "CALVARIX-COM";
        /// <summary>CALVARIX.NET driver</summary>
        public static string CalvarixNet = "CALVARIX.NET";
        /// <summary>CALVARIX-C driver</summary>
        public static string CalvarixC = "CALVARIX-C";
    }
}
