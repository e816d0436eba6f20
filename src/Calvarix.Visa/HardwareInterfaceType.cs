namespace Calvarix.Visa
{
    /// <summary>Specifies the interface type.</summary>
    public enum HardwareInterfaceType
    {
        /// <summary>Specifies a custom type of interface.</summary>
        Custom = 0,
        /// <summary>Specifies the General Purpose Interface Bus interface.</summary>
        Gpib = 1,
        /// <summary>Specifies the VME eXtension for Instrumentation interface.</summary>
        Vxi = 2,
        /// <summary>Specifies the General Purpose Interface Bus interface translated through the VME eXtention for Instrumentation interface.</summary>
        GpibVxi = 3,
        /// <summary>Specifies the serial port interface.</summary>
        Serial = 4,
        /// <summary>Specifies the PCI eXtension for Instrumentation interface.</summary>
        Pxi = 5,
        /// <summary>Specifies the Transmition Control Protocol over Ethernet interface.</summary>
        Tcp = 6,
        /// <summary>Specifies the Universal Serial Bus interface.</summary>
        Usb = 7
    }
}
