namespace Calvarix.ConfigServer
{
	/// <summary>
	/// Indicates in what way a physical name is used, if at all, in a driver session.
	/// </summary>
	public enum SessionUsage
	{
		/// <summary>
		/// Indicates a software component or application will not open this session.
		/// </summary>
		None = 0,

		/// <summary>
		/// Indicates this session will definitely be needed by the application.
		/// </summary>
		Required = 1,

		/// <summary>
		/// Indicates this session may be used by an application.
		/// </summary>
		Optional = 2,
	}
}
