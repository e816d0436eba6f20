namespace Calvarix.Visa
{
    /// <summary>Specifies the bus state.</summary>
    public enum AtnMode
    {
        /// <summary>Specifies to run the control line pattern.</summary>
        Deassert = 0,
        /// <summary>Specifies to assert ATN.</summary>
        Assert = 1,
        /// <summary>Specifies to run ATN deassert handshake.</summary>
        DeassertHandshake = 2,
        /// <summary>Specifies to immediately assert ATN.</summary>
        AssertImmediate = 3
    }
}
