/*
 * Holds one interface-to-implementation pairing with its handler type and comment. The interface
 * and implementation are fixed at construction, while type and comment can be changed later;
 * nothing here reads or writes the table.
 */
namespace Calvarix.Visa.ConflictManager
{
    /// <summary>Contains information about an interface handler.</summary>
    public sealed class InterfaceHandler
    {
        /// <summary>Gets the hardware interface being handled.</summary>
        public HardwareInterface HardwareInterface { get; private set; }

        /// <summary>Gets the VISA implementation being used.</summary>
        public VisaImplementation Visa { get; private set; }

        /// <summary>Gets or sets the handler type.</summary>
        public HandlerType Type { get; set; }

        /// <summary>Gets or sets the comments for this handler record.</summary>
        public string Comments { get; set; }

        /// <summary>Initializes a new instance of the InterfaceHandler class.</summary>
        /// <param name="hardwareInterface">Specifies the hardware interface being handled.</param>
        /// <param name="visa">Specifies the VISA implementation being used.</param>
        /// <param name="type">Specifies the type of handler.</param>
        public InterfaceHandler(HardwareInterface hardwareInterface, VisaImplementation visa, HandlerType type)
        {
            HardwareInterface = hardwareInterface;
            Visa = visa;
            // Comments stays null with this constructor.
            Type = type;
        }

        /// <summary>Initializes a new instance of the InterfaceHandler class.</summary>
        /// <param name="hardwareInterface">Specifies the hardware interface being handled.</param>
        /// <param name="visa">Specifies the VISA implementation being used.</param>
        /// <param name="type">Specifies the type of handler.</param>
        /// <param name="comments">Specifies comments for this handler record.</param>
        public InterfaceHandler(HardwareInterface hardwareInterface, VisaImplementation visa, HandlerType type, string comments)
        {
            HardwareInterface = hardwareInterface;
            Visa = visa;
            Type = type;
            Comments = comments;
        }
    }
}
