/*
 * Holds one string constant for each member of CalvarixPublishedApiName, and each value spells its
 * member's name exactly, so driver names can be compared as text.
 */
namespace Calvarix.ConfigServer
{
	/// <summary>
	/// Defines string constants for the driver names of the <see cref="CalvarixPublishedApiName"/> enum.
	/// </summary>
	public static class CalvarixPublishedApiNames
	{
		/// <summary>
		/// These are const, so their values are copied into calling assemblies at compile time, and
		/// callers must be rebuilt if a value changes.
		/// </summary>
		public const string CalvarixDmm = @"CalvarixDmm";
		public const string CalvarixDriver = @"CalvarixDriver";
		public const string CalvarixScope = @"CalvarixScope";
		public const string CalvarixFgen = @"CalvarixFgen";
		public const string CalvarixDCPwr = @"CalvarixDCPwr";
		public const string CalvarixACPwr = @"CalvarixACPwr";
		public const string CalvarixSwtch = @"CalvarixSwtch";
		public const string CalvarixPwrMeter = @"CalvarixPwrMeter";
		public const string CalvarixSpecAn = @"CalvarixSpecAn";
		public const string CalvarixRFSigGen = @"CalvarixRFSigGen";
		public const string CalvarixCounter = @"CalvarixCounter";
		public const string CalvarixDownConverter = @"CalvarixDownConverter";
		/// <summary>
		/// Uses a lowercase c, like the enum member, and not the casing in that member's doc
		/// comment.
		/// </summary>
		public const string CalvarixUpconverter = @"CalvarixUpconverter";
		public const string CalvarixDigitizer = @"CalvarixDigitizer";
		public const string CalvarixLxiSync = @"CalvarixLxiSync";
	}
}
