using System;

namespace Calvarix.Visa
{
    /// <summary>
    /// Provides data for the VISA events.
    /// </summary>
    public class VisaEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VisaEventArgs"/> class.
        /// </summary>
        /// <param name="eventType">The event type.</param>
        public VisaEventArgs(EventType eventType)
        {
            // Both properties are set for a standard event type, so a consumer reading only
            // CustomEventType still sees its numeric value.
            EventType = eventType;
            CustomEventType = (int)eventType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VisaEventArgs"/> class.
        /// </summary>
        /// <param name="customType">The custom event type.</param>
        public VisaEventArgs(int customType)
        {
            // Any integer is accepted here; EventType is then always Custom, and the raw value is
            // kept only in CustomEventType.
            EventType = EventType.Custom;
            CustomEventType = customType;
        }

        /// <summary>
        /// Gets the event type this event <see cref="VisaEventArgs"/> represents.
        /// </summary>
        public EventType EventType { get; private set; }

        /// <summary>
        /// Gets the event type this event <see cref="VisaEventArgs"/> represents.
        /// </summary>
        public int CustomEventType { get; private set; }
    }

    /// <summary>
    /// Provides data for the GPIB Controller in Charge event.
    /// </summary>
    public class GpibControllerInChargeEventArgs : VisaEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GpibControllerInChargeEventArgs"/> class.
        /// </summary>
        /// <param name="isControllerInCharge">
        /// True indicates a transfer of control to this IO program if this IO program is the called session.
        /// False indicates a transfer of control to another IO program.
        /// </param>
        public GpibControllerInChargeEventArgs(bool isControllerInCharge)
            : base(EventType.GpibControllerInCharge)
        {
            // Only the flag is stored here; the event type is fixed to GpibControllerInCharge by
            // the base call.
            IsControllerInCharge = isControllerInCharge;
        }

        /// <summary>
        /// Gets the controller in charge information.
        /// </summary>
        public bool IsControllerInCharge { get; private set; }
    }

    /// <summary>
    /// Provides data for the USB Interrupt event.
    /// </summary>
    public class UsbInterruptEventArgs : VisaEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UsbInterruptEventArgs"/> class.
        /// </summary>
        /// <param name="exceededMaximumSize">Indicates whether the received data exceeded the maximum size.</param>
        /// <param name="data">The incoming data.</param>
        public UsbInterruptEventArgs(bool exceededMaximumSize, byte[] data)
            : base(EventType.UsbInterrupt)
        {
            ExceededMaximumSize = exceededMaximumSize;
            // The array is stored as given, and a null array is accepted.
            Data = data;
        }

        /// <summary>
        /// Gets whether the received data exceeded the maximum size.
        /// </summary>
        public bool ExceededMaximumSize { get; private set; }

        /// <summary>
        /// Gets the incoming data information.
        /// </summary>
        public byte[] Data { get; private set; }
    }

    /// <summary>
    /// Provides data for the VXI Signal and Trigger events.
    /// </summary>
    public class VxiSignalProcessorEventArgs : VisaEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VxiSignalProcessorEventArgs"/> class.
        /// </summary>
        /// <param name="statusId">Value specifying a device-dependent VXI/VME Signal register.</param>
        public VxiSignalProcessorEventArgs(int statusId)
            : base(EventType.VxiSignalProcessor)
        {
            // The value is stored unchanged, with no range check.
            StatusId = statusId;
        }

        /// <summary>
        /// Gets the STATUS_ID information.
        /// </summary>
        public int StatusId { get; private set; }
    }

    /// <summary>
    /// Provides data for the PXI Interrupt event.
    /// </summary>
    public class PxiInterruptEventArgs : VisaEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PxiInterruptEventArgs"/> class.
        /// </summary>
        /// <param name="sequence">Number of requesting device, or six strong bits.</param>
        /// <param name="data">Specific unsigned data, or 32 strong bits.</param>
        public PxiInterruptEventArgs(short sequence, int data)
            : base(EventType.PxiInterrupt)
        {
            // Neither value is range-checked; both are stored as passed.
            Sequence = sequence;
            Data = data;
        }

        /// <summary>
        /// Gets sequence information.
        /// </summary>
        public short Sequence { get; private set; }

        /// <summary>
        /// Gets unsigned data information.
        /// </summary>
        public int Data { get; private set; }
    }
}
