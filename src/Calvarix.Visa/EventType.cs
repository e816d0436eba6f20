namespace Calvarix.Visa
{
    /// <summary>Specifies event types and mechanisms.</summary>
    public enum EventType : uint
    {
        /// <summary>Custom hardware event.  Used for custom hardware-specific event types which vary from device to device.</summary>
        Custom = 0,

        /// <summary>Specifies all enabled events.</summary>
        AllEnabled = 0x3FFF7FFF,

        /// <summary>GPIB event.  VI_EVENT_SERVICE_REQ: This event type is signal corresponding to the IEEE 488 Service Request line SRQ.</summary>
        ServiceRequest = 0x3FFF200B,

        /// <summary>GPIB event.  VI_EVENT_CLEAR: This event type notifies that a device clear command was sent.</summary>
        Clear = 0x3FFF200D,

        /// <summary>GPIB event.  VI_EVENT_GPIB_CIC: This event type notifies a change of the controller-in-charge status of the GPIB interface.</summary>
        GpibControllerInCharge = 0x3FFF2012,

        /// <summary>GPIB event.  VI_EVENT_GPIB_TALK: This event type is sent after the GPIB device is addressed to talk by a controller other than the GPIB interface.</summary>
        GpibTalk = 0x3FFF2013,

        /// <summary>GPIB event.  VI_EVENT_GPIB_LISTEN: This event type is sent after the GPIB device is addressed to listen by a controller other than the GPIB interface.</summary>
        GpibListen = 0x3FFF2014,

        /// <summary>VXI/VME event.  VI_EVENT_VXI_VME_SYSFAIL: This event type corresponds to the SYSFAIL* interrupt found in VXI and VMEbus systems.</summary>
        VxiVmeSystemFailure = 0x3FFF201D,

        /// <summary>VXI/VME event.  VI_EVENT_VXI_VME_SYSRESET: This event type normally corresponds to when a VXI/VME device has asserted the SYSRESET* signal.</summary>
        VxiVmeSystemReset = 0x3FFF201E,

        /// <summary>VXI/VME event.  VI_EVENT_VXI_SIGP: This event type corresponds to the Signal register STATUS/ID contents being available.</summary>
        VxiSignalProcessor = 0x3FFF2020,

        /// <summary>VXI/VME event.  VI_EVENT_VXI_VME_INTR: This event type corresponds to an non-specific VMEbus interrupt.</summary>
        VxiVmeInterrupt = 0xBFFF2021,

        /// <summary>PXI event.  VI_EVENT_PXI_INTR: This event type corresponds to the PXI interrupt from the backplane.</summary>
        PxiInterrupt = 0x3FFF2022,

        /// <summary>USB event.  VI_EVENT_USB_INTR: This event corresponds to the USB interrupt from the device.</summary>
        UsbInterrupt = 0x3FFF2037,

        /// <summary>Trigger event.  VI_EVENT_TRIG: This event type is a hardware event mechanism for receiving notification about a trigger.</summary>
        Trigger = 0xBFFF200A
    }
}
