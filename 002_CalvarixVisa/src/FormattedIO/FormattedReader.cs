using Calvarix.Visa.FormattedIO.Parser.Scanf;

namespace Calvarix.Visa.FormattedIO
{
	internal static class FormattedReader
	{
		internal static long Scanf<T>(ITypeFormatter typeFormatter, IBufferedReader reader, string format, long[] inputs, out T output)
		{
			throw new NotImplementedException();
		}
		internal static long Scanf<T1, T2, T3, T4, T5, T6, T7>(ITypeFormatter typeFormatter, IBufferedReader reader, string format, long[] inputs, out T1 output1, out T2 output2, out T3 output3, out T4 output4, out T5 output5, out T6 output6, out T7 output7)
		{
			throw new NotImplementedException();
		}
		internal unsafe static long ScanfArray(IBufferedReader reader, string format, byte* pArray, params long[] inputs)
		{
			throw new NotImplementedException();
		}
		internal unsafe static long ScanfArray(IBufferedReader reader, string format, sbyte* pArray, params long[] inputs)
		{
			throw new NotImplementedException();
		}
		internal unsafe static long ScanfArray(IBufferedReader reader, string format, short* pArray, params long[] inputs)
		{
			throw new NotImplementedException();
		}
		internal unsafe static long ScanfArray(IBufferedReader reader, string format, ushort* pArray, params long[] inputs)
		{
			throw new NotImplementedException();
		}
		internal unsafe static long ScanfArray(IBufferedReader reader, string format, int* pArray, params long[] inputs)
		{
			throw new NotImplementedException();
		}
		internal unsafe static long ScanfArray(IBufferedReader reader, string format, uint* pArray, params long[] inputs)
		{
			throw new NotImplementedException();
		}
		internal unsafe static long ScanfArray(IBufferedReader reader, string format, long* pArray, params long[] inputs)
		{
			throw new NotImplementedException();
		}
		internal unsafe static long ScanfArray(IBufferedReader reader, string format, ulong* pArray, params long[] inputs)
		{
			throw new NotImplementedException();
		}
		internal unsafe static long ScanfArray(IBufferedReader reader, string format, float* pArray, params long[] inputs)
		{
			throw new NotImplementedException();
		}
		internal unsafe static long ScanfArray(IBufferedReader reader, string format, double* pArray, params long[] inputs)
		{
			throw new NotImplementedException();
		}
	}
}
