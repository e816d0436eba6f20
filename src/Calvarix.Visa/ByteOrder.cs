namespace Calvarix.Visa
{
    /// <summary>Specifies the order in which to transfer significant bytes.</summary>
    public enum ByteOrder
    {
        /// <summary>Specifies big endian (most significant byte first).</summary>
        BigEndian = 0,
        /// <summary>Specifies little endian (least significant byte first).</summary>
        LittleEndian = 1
    }
}
