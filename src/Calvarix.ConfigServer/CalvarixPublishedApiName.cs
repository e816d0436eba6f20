namespace Calvarix.ConfigServer
{
	/// <summary>
	/// Defines the drivers to which a user can update.
	/// </summary>
	public enum CalvarixPublishedApiName
	{
		/// <summary>
		/// Indicates the driver CalvarixDmm .
		/// </summary>
		CalvarixDmm = 0,

		/// <summary>
		/// Indicates the driver CalvarixDriver .
		/// </summary>
		CalvarixDriver = 1,

		/// <summary>
		/// Indicates the driver CalvarixScope .
		/// </summary>
		CalvarixScope = 2,

		/// <summary>
		/// Indicates the driver CalvarixFgen .
		/// </summary>
		CalvarixFgen = 3,

		/// <summary>
		/// Indicates the driver CalvarixDCPwr .
		/// </summary>
		CalvarixDCPwr = 4,

		/// <summary>
		/// Indicates the driver CalvarixACPwr .
		/// </summary>
		CalvarixACPwr = 5,

		/// <summary>
		/// Indicates the driver CalvarixSwtch .
		/// </summary>
		CalvarixSwtch = 6,

		/// <summary>
		/// Indicates the driver CalvarixPwrMeter .
		/// </summary>
		CalvarixPwrMeter = 7,

		/// <summary>
		/// Indicates the driver CalvarixSpecAn .
		/// </summary>
		CalvarixSpecAn = 8,

		/// <summary>
		/// Indicates the driver CalvarixRFSigGen .
		/// </summary>
		CalvarixRFSigGen = 9,

		/// <summary>
		/// Indicates the driver CalvarixCounter .
		/// </summary>
		CalvarixCounter = 10,

		/// <summary>
		/// Indicates the driver CalvarixDownConverter.
		/// </summary>
		CalvarixDownConverter = 11,

		/// <summary>
		/// Indicates the driver CalvarixUpConverter .
		/// </summary>
		CalvarixUpconverter = 12,

		/// <summary>
		/// Indicates the driver CalvarixDigitizer .
		/// </summary>
		CalvarixDigitizer = 13,

		/// <summary>
		/// Indicates the driver CalvarixLxiSync .
		/// </summary>
		CalvarixLxiSync = 14,
	}
}
