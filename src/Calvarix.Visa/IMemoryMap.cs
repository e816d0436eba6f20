using System;

namespace Calvarix.Visa
{
    /// <summary>Provides access to high-level memory access methods for an address space mapped with a specified base address and size.</summary>
    public interface IMemoryMap :
        IDisposable
    {
        /// <summary>Gets the address space of this map.</summary>
        AddressSpace AddressSpace { get; }

        /// <summary>Gets the absolute base address of this map.</summary>
        long BaseAddress { get; }

        /// <summary>Gets the virtual address.</summary>
        IntPtr VirtualAddress { get; }

        /// <summary>Gets the size of the memory region in bytes.</summary>
        long Size { get; }

        /// <summary>Reads one byte at a time.</summary>
        /// <param name="offset">Specifies the offset in bytes from the base to peek.</param>
        /// <returns>The value of the byte peeked.</returns>
        byte Peek8(long offset);

        /// <summary>Reads two bytes at a time.</summary>
        /// <param name="offset">Specifies the offset in bytes from the base to peek.</param>
        /// <returns>The value of the bytes peeked.</returns>
        short Peek16(long offset);

        /// <summary>Reads four bytes at a time.</summary>
        /// <param name="offset">Specifies the offset in bytes from the base to peek.</param>
        /// <returns>The value of the bytes peeked.</returns>
        int Peek32(long offset);

        /// <summary>Reads eight bytes at a time.</summary>
        /// <param name="offset">Specifies the offset in bytes from the base to peek.</param>
        /// <returns>The value of the bytes peeked.</returns>
        long Peek64(long offset);

        /// <summary>Writes one byte at a time.</summary>
        /// <param name="offset">Specifies the offset in bytes from the base to poke.</param>
        /// <param name="value">Specifies the byte to write from the given address.</param>
        void Poke8(long offset, byte value);

        /// <summary>Writes two bytes at a time.</summary>
        /// <param name="offset">Specifies the offset in bytes from the base to poke.</param>
        /// <param name="value">Specifies the bytes to write from the given address.</param>
        void Poke16(long offset, short value);

        /// <summary>Writes four bytes at a time.</summary>
        /// <param name="offset">Specifies the offset in bytes from the base to poke.</param>
        /// <param name="value">Specifies the bytes to write from the given address.</param>
        void Poke32(long offset, int value);

        /// <summary>Writes eight bytes at a time.</summary>
        /// <param name="offset">Specifies the offset in bytes from the base to poke.</param>
        /// <param name="value">Specifies the bytes to write from the given address.</param>
        void Poke64(long offset, long value);
    }
}
