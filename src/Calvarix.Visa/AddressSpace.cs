namespace Calvarix.Visa
{
    /// <summary>Specifies the target address space.</summary>
    public enum AddressSpace
    {
#pragma warning disable 1591

        #region VXI address space definitions

        // VISA Specification part 4.
        /// <summary>Specifies VXI/VME A16 address space.</summary>
        VxiA16 = 0,
        /// <summary>Specifies VXI/VME A24 address space.</summary>
        VxiA24 = 1,
        /// <summary>Specifies VXI/VME A32 address space.</summary>
        VxiA32 = 2,
        /// <summary>Specifies VXI/VME A64 address space.</summary>
        VxiA64 = 3,

        #endregion

        #region PXI address space definitions

        // PXI High-Level Resource Manager specification version 1.0 April 2005.
        /// <summary>Specifies PXI configuration address space.</summary>
        PxiConfiguration = 4,
        /// <summary>Specifies PXI address space, PCI BAR 0.</summary>
        PxiBar0 = 5,
        /// <summary>Specifies PXI address space, PCI BAR 1.</summary>
        PxiBar1 = 6,
        /// <summary>Specifies PXI address space, PCI BAR 2.</summary>
        PxiBar2 = 7,
        /// <summary>Specifies PXI address space, PCI BAR 3.</summary>
        PxiBar3 = 8,
        /// <summary>Specifies PXI address space, PCI BAR 4.</summary>
        PxiBar4 = 9,
        /// <summary>Specifies PXI address space, PCI BAR 5.</summary>
        PxiBar5 = 10,
        /// <summary>Specifies PXI address space, system space.</summary>
        PxiAllocation = 11

        #endregion

#pragma warning restore 1591
    }
}
