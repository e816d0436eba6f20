namespace Calvarix.Visa
{
    /// <summary>Specifies the operating mode to use with the GPIB instruments.</summary>
    public enum GpibInstrumentRemoteLocalMode
    {
        /// <summary>Specifies to deassert the REN line.</summary>
        DeassertRen = 0,
        /// <summary>Specifies to assert the REN line.</summary>
        AssertRen = 1,
        /// <summary>Specifes to put the device in local mode.</summary>
        GoToLocalDeassertRen = 2,
        /// <summary>Specifies to address this device with the REN line asserted.</summary>
        AddressDeviceAssertRen = 3,
        /// <summary>Specifies to address this device and set its remote programming enable.</summary>
        AddressDeviceSendLocalLockout = 5,
        /// <summary>Specifies to set this device to local without changing the remote enable line.</summary>
        GoToLocal = 6
    }
}
