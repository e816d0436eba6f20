using System;

namespace Calvarix.ConfigServer
{
	internal static class EnumLib
	{
		internal static class HKEY
		{
			/// <summary>
			/// This is the predefined root-key handle value for HKEY_LOCAL_MACHINE, passed to
			/// RegGetValueW.
			/// </summary>
			internal static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);
		}

		// Type FLAGS
		[Flags]
		internal enum RFlags
		{
			Any = 0x0000ffff, // RRF_RT_ANY
			RegNone = 0x00000001, // RRF_RT_REG_NONE
			Noexpand = 0x10000000, // RRF_NOEXPAND
			RegBinary = 0x00000008, // RRF_RT_REG_BINARY
			/// <summary>
			/// Dword refers to RegDword further down. Enum members may reference later members, so
			/// declaration order does not matter here.
			/// </summary>
			Dword = RegDword | RegBinary, // RRF_RT_DWORD
			RegDword = 0x00000010, // RRF_RT_REG_DWORD
			Qword = RegQword | RegBinary, // RRF_RT_QWORD
			RegQword = 0x00000040, // RRF_RT_REG_QWORD
			RegSz = 0x00000002, // RRF_RT_REG_SZ
			RegMultiSz = 0x00000020, // RRF_RT_REG_MULTI_SZ
			RegExpandSz = 0x00000004, // RRF_RT_REG_EXPAND_SZ
			/// <summary>
			/// R combines RegNone and RegExpandSz (0x1 | 0x4).
			/// </summary>
			R = 0x00000005
		}

		/// <summary>
		/// These are the registry value type codes returned through pdwType. Aliases share numeric
		/// values, for example RegDwordLittleEndian equals RegDword (4).
		/// </summary>
		internal enum RType
		{
			RegNone = 0, //( no value type )
			RegSz = 1, //(null - terminated UTF - 16LE string) 
			RegExpandSz = 2, //(null - terminated UTF - 16LE string)
			RegMultiSz = 7, //(series of null - terminated UTF - 16LE strings / last string ends with \0\0)
			RegBinary = 3, //(binary data - (any arbitrary data)
			RegDword = 4, //(32 - bit number)
			RegQword = 11, //(64 - bit number)
			RegQwordLittleEndian = RegQword,
			RegDwordLittleEndian = RegDword, //(32-bit number)
			RegDwordBigEndian = 5, //(32 - bit number)
			RegLink = 6, //(symbolic link(unicode))
			RegResourceList = 8, // (Resource list in the resource map)
			RegFullResourceDescriptor = 9, //(Resource list in the hardware description)
			RegResourceRequirementsList = 10,
		}
	}
}
