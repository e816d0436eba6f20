namespace Calvarix.ConfigServer
{
	/// <summary>
	/// Determines whether to access the master or process default locations in an operation.
	/// </summary>
	public enum ConfigStoreLocation
	{
		/// <summary>
		/// Specifies the name of the master location element in the Config Store XML file.
		/// </summary>
		Master = 0,

		/// <summary>
		/// Specifies the name of the process default location element in the Config Store XML file.
		/// </summary>
		ProcessDefault = 1,
	}
}
