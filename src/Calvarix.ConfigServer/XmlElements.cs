/*
 * Gathers the element names of the Config Store XML format in one place, so writers and readers
 * use the same spellings. Readers such as VirtualName and VirtualRange switch on reader.Name,
 * which is an exact, case-sensitive match. Changing a value therefore changes the file format:
 * older files would stop matching it, and their elements would fall through to the base reader.
 * The values are const, so each use is fixed into the calling code at compile time.
 */
namespace Calvarix.ConfigServer
{
	/// <summary>
	/// Contains the string constants used for Config Store XML document elements.
	/// </summary>
	internal static class XmlElements
	{
		internal const string ActualLocation = @"ActualLocation";
		internal const string AssemblyQualifiedClassName = @"AssemblyQualifiedClassName";
		internal const string Cache = @"Cache";
		internal const string DriverSetup = @"DriverSetup";
        internal const string DataComponents = @"DataComponents";
		internal const string Description = @"Description";
		internal const string DriverSessions = @"DriverSessions";
		internal const string HardwareAssets = @"HardwareAssets";
		internal const string HelpContextID = @"HelpContextID";
		internal const string HelpFilePath = @"HelpFilePath";
		internal const string InterchangeCheck = @"InterchangeCheck";
		internal const string IOResourceDescriptor = @"IOResourceDescriptor";
		internal const string CalvarixAPIReference = @"CalvarixAPIReference";
		internal const string CalvarixBoolean = @"CalvarixBoolean";
		internal const string CalvarixConfigStore = @"CalvarixConfigStore";
		internal const string CalvarixDriverSession = @"CalvarixDriverSession";
		internal const string CalvarixLogicalName = @"CalvarixLogicalName";
		internal const string CalvarixHardwareAsset = @"CalvarixHardwareAsset";
		internal const string CalvarixInteger = @"CalvarixInteger";
		internal const string CalvarixPhysicalName = @"CalvarixPhysicalName";
		internal const string CalvarixPhysicalRange = @"CalvarixPhysicalRange";
		internal const string CalvarixPublishedAPI = @"CalvarixPublishedAPI";
		internal const string CalvarixReal = @"CalvarixReal";
		internal const string CalvarixSession = @"CalvarixSession";
		internal const string CalvarixSoftwareModule = @"CalvarixSoftwareModule";
        internal const string CalvarixSoftwareModuleRef = @"CalvarixSoftwareModuleRef";
        internal const string CalvarixString = @"CalvarixString";
		internal const string CalvarixStructure = @"CalvarixStructure";
		/// <summary>
		/// Written as VirtualName's element name and matched by VirtualNameCollection.CreateItem,
		/// which creates an item only for children with this name and returns null for any other.
		/// </summary>
		internal const string CalvarixVirtualName = @"CalvarixVirtualName";
		/// <summary>
		/// Plays the same role for VirtualRange inside VirtualRangeCollection.
		/// </summary>
		internal const string CalvarixVirtualRange = @"CalvarixVirtualRange";
		internal const string LogicalNames = @"LogicalNames";
		internal const string MajorVersion = @"MajorVersion";
		/// <summary>
		/// VirtualName writes this before its VirtualRanges element, which is why its reader sets
		/// the field directly instead of using the setter.
		/// </summary>
		internal const string MapTo = @"MapTo";
		/// <summary>
		/// VirtualRange writes Max, then Min, then StartingPhysicalIndex, and its reader accepts
		/// them in any order.
		/// </summary>
		internal const string Max = @"Max";
		internal const string Min = @"Min";
		internal const string MinorVersion = @"MinorVersion";
		internal const string MasterLocation = @"MasterLocation";
		internal const string ModulePath = @"ModulePath";
		internal const string ModulePath64 = @"ModulePath64";
		internal const string Name = @"Name";
		internal const string PhysicalNames = @"PhysicalNames";
		internal const string PhysicalRanges = @"PhysicalRanges";
		internal const string Prefix = @"Prefix";
		internal const string ProcessDefaultLocation = @"ProcessDefaultLocation";
		internal const string ProgID = @"ProgID";
		internal const string PublishedAPIs  = @"PublishedAPIs";
		internal const string QueryInstrStatus = @"QueryInstrStatus";
		internal const string RangeCheck = @"RangeCheck";
		internal const string RCName = @"RCName";
		internal const string ReadOnly = @"ReadOnly";
		internal const string RecordCoercions = @"RecordCoercions";
		internal const string Revision = @"Revision";
		internal const string Simulate = @"Simulate";
        internal const string Sessions = @"Sessions";
        internal const string SoftwareModules = @"SoftwareModules";
        internal const string SoftwareModuleKey = @"SoftwareModuleKey";
        internal const string SoftwareModuleName = @"SoftwareModuleName";
        internal const string SoftwareModuleRef = @"SoftwareModuleRef";
		internal const string SpecificationMajorVersion = @"SpecificationMajorVersion";
		internal const string SpecificationMinorVersion = @"SpecificationMinorVersion";
		/// <summary>
		/// Read back through the property setter, so a negative value in the file throws.
		/// </summary>
		internal const string StartingPhysicalIndex = @"StartingPhysicalIndex";
		internal const string SupportedInstrumentModels = @"SupportedInstrumentModels";
		internal const string Type = @"Type";
		internal const string Units = @"Units";
		internal const string UsedInSession = @"UsedInSession";
		internal const string Value = @"Value";
		internal const string Vendor = @"Vendor";
		/// <summary>
		/// Used as the element name of the VirtualNameCollection that belongs to a Session.
		/// </summary>
		internal const string VirtualNames = @"VirtualNames";
		/// <summary>
		/// Used both as VirtualRangeCollection's element name and as the case in
		/// VirtualName.ReadElement that hands the reader to that collection.
		/// </summary>
		internal const string VirtualRanges = @"VirtualRanges";
	}
}
