namespace Calvarix.Visa
{
    /// <summary>Specifies high-level registry access mode data width.</summary>
    public enum DataWidth
    {
        /// <summary>Specifies registry operations should be done in units of bytes.</summary>
        Width8 = 0,
        /// <summary>Specifies registry operations should be done in units of shorts.</summary>
        Width16 = 1,
        /// <summary>Specifies registry operations should be done in units of ints.</summary>
        Width32 = 2,
        /// <summary>Specifies registry operations should be done in units of longs.</summary>
        Width64 = 3
    }
}
