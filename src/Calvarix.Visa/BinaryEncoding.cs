namespace Calvarix.Visa
{
    /// <summary>Specifies the encoding type of unformatted IEEE binary input/output.</summary>
    public enum BinaryEncoding
    {
        /// <summary>Specifies binary data should be formatted as IEEE 488.2 definite length block data.</summary>
        DefiniteLengthBlockData = 0,
        /// <summary>Specifies binary data should be formatted as IEEE 488.2 indefinite length block data.</summary>
        IndefiniteLengthBlockData = 1,
        /// <summary>Specifies binary data should be formatted as little endian data.</summary>
        RawLittleEndian = 2,
        /// <summary>Specifies binary data should be formatted as big endian data.</summary>
        RawBigEndian = 3
    }
}
