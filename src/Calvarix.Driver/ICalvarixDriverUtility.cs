namespace Calvarix.Driver
{
    /// <summary>
    /// Main ICalvarixDriverUtility inferface. This contains things like ErrorQuery, SelfTest, Reset, Lock which can be useful during interactive testing.
    /// Some properties are implemented in the base which call into a PropertyBag. In the PropertyBag are ICalvarixBoolean, ICalvarixString.. interfaces....
    /// The reasoning behind the PropertyBag is that driver specific code (ie CalvarixScope extension, CalvarixSwitch extension) can be implemented in cotrol flow branching
    /// areas of the code like the CloseDriver, and the ResetDriver and InitializeDriver methods. Also you will notice that if a property is read/write, then you
    /// set it to the read cache copy if you don't update the hardware in the setter. The last point of interest is that any methods which affect the hardware in some way should lock
    /// and call SyncOnCache at the end of the method.  
    /// </summary>
    public interface ICalvarixDriverUtility
    {
        ///<summary>
        /// Queries the instrument for events in the instrument error and event queue, and reports them back to the user.
        /// This is an overridable method.
        /// </summary>
        ErrorQueryResult ErrorQuery();

        /// <summary>
        /// Returns the results of the Instrument Self-Test routine. Typically implemented in the instrument extensions. Note
        /// that the core CALVARIX specification does not set this up as a standard method.
        /// </summary>
        /// <returns>The list of self test results for instruments which have multiple self test routines</returns>
        SelfTestResult SelfTest();

        /// <summary>
        /// Disables the instrument hardware. This method returns the instrument driver to a state where it will accept new configuration commands 
        /// without disturbing the existing instrument hardware state. This is an overridable method.
        /// </summary>
        void Disable();

        /// <summary>
        /// This method resets the state of the instrument using instrument driver specific commands.
        /// </summary>
        void Reset();

        /// <summary>
        /// Resets the instrument to a known state, overwriting instrument configuration changes made by the user. This is an overridable method.
        /// </summary>
        void ResetWithDefaults();

        /// <summary>
        /// This method acquires a lock on the instrument I/O session, which prevents other threads from accessing the instrument I/O session until the lock is released.
        /// This can be useful in ensuring exusive access for a time. The lock is unlocked typically by calling Dispose on the lock returned from this model.
        /// </summary>
        /// <returns>A lock object</returns>
        ICalvarixDriverLock Lock();

        /// <summary>
        /// This method acquires a lock on the instrument I/O session, which prevents other threads from accessing the instrument I/O session until the lock is released.
        /// This can be useful in ensuring exusive access for a time. The lock is unlocked typically by calling Dispose on the lock returned from this model.
        /// </summary>
        /// <param name="maxTime">Max expected uninterrupted use time.</param>
        /// <returns>A lock object</returns>
        ICalvarixDriverLock Lock(PrecisionTimeSpan maxTime);
    }
}
