namespace Calvarix.ConfigServer
{
	/// <summary>
	/// Contains the string constants used for Config Store XML document attributes.
	/// </summary>
	internal static class XmlAttributes
	{
        /// <summary>
        /// These attribute names are lowercase, unlike the element names. XML matching is
        /// case-sensitive.
        /// </summary>
        internal const string id = @"id";
        internal const string idref = @"idref";
	}
}
