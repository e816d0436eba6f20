/*
 * Builds the exceptions the config classes throw. Each member returns a new exception, and
 * throwing is left to the caller, as in throw ErrorService.X(). Bad arguments and values come back
 * as ArgumentException. Operations that the store's current state forbids, such as deleting a
 * referenced entity or meeting an unknown XML element, come back as InvalidOperationException.
 * Messages that name entities use the runtime type name and Name, so a null Name just leaves a gap
 * in the text.
 */
using System;

namespace Calvarix.ConfigServer
{
    /// <summary>
    /// A collection of methods for creating user-facing exceptions.
    /// </summary>
    internal static class ErrorService
    {
        internal static Exception HardwareAssetDataComponentUsedInSessionMustBeNone()
        {
            // Thrown by the data component collection when a component under a hardware asset has
            // a UsedInSession other than None.
            return new ArgumentException("The UsedInSession property for a DataComponent associated with HardwareAsset must be None.");
        }

        /// <summary>
        /// Range checks have separate physical and virtual messages, both for negative values and
        /// for Min not below Max.
        /// </summary>
        internal static Exception VirtualRangeStartingPhysicalIndexCannotBeNegative()
        {
            return new ArgumentException("The virtual range StartingPhysicalIndex value cannot be negative.");
        }

        internal static Exception PhysicalRangeMinMaxCannotBeNegative()
        {
            return new ArgumentException("The physical range Min and Max values cannot be negative.");
        }

        internal static Exception VirtualRangeMinMaxCannotBeNegative()
        {
            return new ArgumentException("The virtual range Min and Max values cannot be negative.");
        }

        internal static Exception CannotDeleteReferencedEntity(Entity referencedEntity)
        {
            // Example: removing hardware asset "Scope1" while a session uses it gives "Cannot
            // delete HardwareAsset Scope1 because it is still referenced by one or more items in
            // the config store."
            return new InvalidOperationException(
                "Cannot delete " + referencedEntity.GetType().Name + " " + referencedEntity.Name +
                " because it is still referenced by one or more items in the config store.");
        }

        internal static Exception PhysicalRangeMinMustBeLessThanMax()
        {
            return new ArgumentException("The physical range Min must be less than Max.");
        }

        internal static Exception VirtualRangeMinMustBeLessThanMax()
        {
            return new ArgumentException("The virtual range Min must be less than Max.");
        }

        internal static Exception VirtualNameMapToCannotBeEmpty()
        {
            return new ArgumentException("The MapTo property of a virtual name can only be empty if the virtual range collection is non-empty.");
        }

        internal static Exception CannotRemovePhysicalRange()
        {
            return new InvalidOperationException("Cannot remove physical range because the Name property is empty. The MapTo property of a physical name can only be empty if the physical range collection is non-empty.");
        }

        internal static Exception CannotRemoveVirtualRange()
        {
            return new InvalidOperationException("Cannot remove virtual range because the MapTo property is empty. The MapTo property of a virtual name can only be empty if the virtual range collection is non-empty.");
        }

        internal static Exception EntityNotInConfigStore(Entity referencedEntity, Entity referencingEntity)
        {
            // Example: DriverSession "S1" pointing at hardware asset "Scope1" that was never added
            // gives "HardwareAsset Scope1 referenced by DriverSession S1 has not been added to the
            // config store."
            return new InvalidOperationException(
                referencedEntity.GetType().Name + " " + referencedEntity.Name + " referenced by " +
                referencingEntity.GetType().Name + " " + referencingEntity.Name +
                " has not been added to the config store.");
        }

        internal static Exception EntityAlreadyInConfigStore(Entity referencedEntity, Entity referencingEntity)
        {
            // Used when a lookup by key succeeds but finds a different object from the one
            // referenced, which the message reports as a name clash.
            return new InvalidOperationException(
                referencedEntity.GetType().Name + " " + referencedEntity.Name + " referenced by " +
                referencingEntity.GetType().Name + " " + referencingEntity.Name +
                " has the same name as an item that is already in the config store.");
        }

        internal static Exception InvalidConfigStoreChild(Entity child)
        {
            return new ArgumentException(
                child.GetType().Name + " cannot be an immediate child of the ConfigStore.");
        }

        internal static Exception InvalidChild(Entity child, Entity parent)
        {
            // Only the type names appear, so the message does not say which named entity was
            // rejected.
            return new ArgumentException(
                child.GetType().Name + " cannot be an immediate child of a " + parent.GetType().Name + ".");
        }

        internal static Exception SingleChildOfTypeAllowed(Entity child, Entity parent)
        {
            return new ArgumentException(
                parent.GetType().Name + " can only have a single child of type " + child.GetType().Name + ".");
        }

        internal static Exception InvalidCharactersInPhysicalName(string name)
        {
            return new ArgumentException("Invalid characters in physical name " + name +
                                         ".  Only alphanumerics, underscore, and '!' are allowed in physical names.");
        }

        internal static Exception InvalidCharactersInVirtualName(string name)
        {
            return new ArgumentException("Invalid characters in virtual name " + name +
                                         ".  Only alphanumerics, underscore, and '!' are allowed in virtual names.");
        }

        internal static Exception ValueCannotBeNullOrWhitespace(string valueName)
        {
            // The message starts with valueName; for example, "progId" gives "progId cannot be
            // null or whitespace."
            return new ArgumentException(valueName + " cannot be null or whitespace.");
        }

        /// <summary>
        /// Builds a fresh exception on each read.
        /// </summary>
        internal static Exception CannotFindMasterStoreLocationInRegistry
        {
            get
            {
                return new InvalidOperationException(
                    "Location of the master configuration store is not found in the registry.");
            }
        }

        internal static Exception CannotResolveEntityReference<TEntity>(TEntity entityReference, string idref) where TEntity : Entity
        {
            // Uses XmlElementName rather than the type name because it reports an element read
            // from XML; for example, an unresolved hardware asset id reads "Cannot resolve
            // reference to entity CalvarixHardwareAsset with id ...".
            return new InvalidOperationException(
                "Cannot resolve reference to entity " + entityReference.XmlElementName + " with id " + idref + ".");
        }

        internal static Exception InvalidValueForElement(string value, string element)
        {
            return new ArgumentException("Invalid value " + value + " for element " + element + ".");
        }

        internal static Exception UnexpectedXmlElement(string elementName)
        {
            // Raised by both the entity and the collection loaders when ReadElement or CreateItem
            // does not recognise the current element.
            return new InvalidOperationException("Unexpected XML element: " + elementName);
        }
    }
}
