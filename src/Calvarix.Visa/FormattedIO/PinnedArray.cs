using System;
using System.Runtime.InteropServices;

namespace Calvarix.Visa.FormattedIO
{
    internal class PinnedArray<T> : IDisposable where T : struct
    {
        private T[] _managedArray;

        internal PinnedArray(long length) : this(new T[length])
        {
        }

        internal PinnedArray(T[] array)
        {
            _managedArray = array;
            // The array stays pinned until Dispose, so Pointer remains valid until then; the
            // garbage collector cannot move it in the meantime.
            this.GCHandle = GCHandle.Alloc(_managedArray, GCHandleType.Pinned);
        }

        private GCHandle GCHandle
        {
            get;
            set;
        }

        internal T[] ManagedArray
        {
            get { return _managedArray; }
        }

        internal unsafe void* Pointer
        {
            get { return this.GCHandle.AddrOfPinnedObject().ToPointer(); }
        }

        /// <summary>
        /// After this call, any pointer taken from Pointer before it points at the old array and
        /// must not be used; the pointer has to be read again.
        /// </summary>
        internal void Grow(long growBy)
        {
            // free current array pinned handle
            this.GCHandle.Free();

            // resize array
            ArrayUtility.Resize(ref _managedArray, _managedArray.LongLength + growBy);

            // pin data array
            this.GCHandle = GCHandle.Alloc(_managedArray, GCHandleType.Pinned);
        }

        void IDisposable.Dispose()
        {
            // IsAllocated keeps a second Dispose from freeing the handle twice. Free clears only
            // the copy the property returns, so the stored handle is cleared as well.
            if (this.GCHandle.IsAllocated)
            {
                this.GCHandle.Free();
                this.GCHandle = default;
            }
        }
    }
}
