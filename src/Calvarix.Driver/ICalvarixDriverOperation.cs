using System;

namespace Calvarix.Driver
{
    /// <summary>
    /// Main IiviDriverOperation inferface. This contains core functionality and optionally extension specific functionality.
    /// This will be implemented in the driver base.
    /// Some properties are implemented in the base which call into a PropertyBag. In the PropertyBag are ICalvarixBoolean, ICalvarixString.. interfaces....
    /// The reasoning behind the PropertyBag is that driver specific code (ie CalvarixScope extension, CalvarixSwitch extension) can be implemented in cotrol flow branching
    /// areas of the code like the CloseDriver, and the ResetDriver and InitializeDriver methods. Also you will notice that if a property is read/write, then you
    /// set it to the read cache copy if you don't update the hardware in the setter. The last point of interest is that any methods which affect the hardware in some way should lock
    /// and call SyncOnCache at the end of the method.  
    /// </summary>
    public interface ICalvarixDriverOperation
    {
        /// <summary>
        /// This the logical name alias for the CALVARIX instrument whose driver is being used. The logical name is a user-defined string that represents
        /// one or more instruments loaded using the CALVARIX Configuration Utility.
        /// </summary>
        String LogicalName { get; }

        /// <summary>
        /// The resource descriptor used in the initialize driver. For instance "USB0::0x2A8D::0x890A::SG56310001::0::INSTR"
        /// </summary>
        String IOResourceDescriptor { get; }

        /// <summary>
        /// If true, user will be able to set a twin of an instrument property when the channel is not active. 
        /// The twin value is not updated until the channel becomes active. The default value is true. If false, 
        /// user is not able to set the twin of an instrument property when the channel is not active. Instead, 
        /// the driver return an error.
        /// </summary>
        Boolean Cache { get; set; }

        /// <summary>
        /// If true, invalidate all properties irrespective of whether they are cachable or not. Invalidate is implemented by setting
        /// read cache Valid (ICalvarixCachableProperty) to false. Note that you would call this method if you needed to for instance to force
        /// SyncOnCache to query all cachable properties / read cache values from the instrument.
        /// </summary>
        void InvalidateAllAttributes();

        /// <summary>
        /// If true, queries the instrument for error / event queues after each method call to SyncOnCache
        /// </summary>
        Boolean QueryInstrumentStatus { get; set; }

        /// <summary>
        /// This is not used often but may be useful in debugging driver communication issues. Setting this true will attempt to call
        /// a console.write or some other logging method (typically this is set through a DriverSetup keyword / register key)
        /// </summary>
        Boolean Simulate { get; set; }

        /// <summary>
        /// This string may be present if for instance a DriverSetup keyword like Simulate=1 is located in the Instrument Configuration (Logical Name) (Driver Setup) vendor-specific options.
        /// This string is set during Initialize (or InitializeWithChannels).
        /// </summary>
        String DriverSetup { get; }

        /// <summary>
        /// Gets or sets whether the driver should perform a range check. The default true. If you enable range checking, 
        /// it becomes the responsibility of the instrument driver user to make sure the values being set are compatible with the range and resolution 
        /// of the instrument. If you disable range checking, you are responsible for proper modification of device settings, 
        /// because an exception is not raised in response to modifications outside of the range/resolution of the instrument.
        /// </summary>
        Boolean RangeCheck { get; set; }

        /// <summary>
        /// Given without documentation alongside the InterchangeCheckWarning event. How it relates
        /// to that event is not shown in this interface.
        /// </summary>
        void ResetInterchangeCheck();

        /// <summary>
        /// This event will be handled by the CalvarixDriverBase 
        /// </summary>
        event EventHandler<WarningEventArgs> Warning;

        /// <summary>
        /// This event will be handled by the CalvarixDriverBase
        /// </summary>
        event EventHandler<CoercionEventArgs> Coercion;


        /// <summary>
        /// This event will be handled by the CalvarixDriverBase
        /// </summary>
        event EventHandler<InterchangeCheckWarningEventArgs> InterchangeCheckWarning;

    }
}
