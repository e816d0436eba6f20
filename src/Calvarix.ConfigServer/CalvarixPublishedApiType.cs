namespace Calvarix.ConfigServer
{
	/// <summary>
	/// Indicates the API Type type of published API.
	/// </summary>
	public enum CalvarixPublishedApiType
	{
		/// <summary>
		/// Specifies a published API of COM type.
		/// </summary>
		CalvarixCom = 0,

		/// <summary>
		/// Specifies a published API of .NET type.
		/// </summary>
		CalvarixNet = 1,

		/// <summary>
		/// Specifies a published API of C type.
		/// </summary>
		CalvarixC = 2,
	}
}
