namespace Calvarix.Visa
{
    /// <summary>Specifies the operating mode to use with the GPIB interface.</summary>
    public enum GpibInterfaceRemoteLocalMode
    {
        /// <summary>Specifies to deassert the REN line.</summary>
        DeassertRen = 0,
        /// <summary>Specifies to assert the REN line.</summary>
        AssertRen = 1,
        /// <summary>Specifies to puts device in local lockout state.</summary>
        LocalLockoutAssertRen = 4
    }
}
