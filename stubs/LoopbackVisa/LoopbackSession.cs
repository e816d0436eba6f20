// Stand-in for a vendor's message-based VISA session: its simulated device sends back what was
// written to it. A write made with SendEndEnabled ends a message (END); reading up to that end
// reports EndReceived, and with TerminationCharacterEnabled reading '\n' reports
// TerminationCharacterEncountered. Reading with nothing written throws IOTimeoutException.
using Calvarix.Visa;

namespace LoopbackVisa;

/// <summary>A loopback session to one parsed resource; it is its own <see cref="IMessageBasedRawIO"/>.</summary>
public sealed class LoopbackSession : IMessageBasedSession, IMessageBasedRawIO
{
    private const byte TerminationCharacter = (byte)'\n';

    private readonly object _syncRoot = new();
    // Bytes written and not read yet; _ends holds, ascending, how many of them precede each END.
    private readonly List<byte> _pending = new();
    private readonly List<int> _ends = new();
    private bool _disposed;

    public LoopbackSession(ParseResult resource)
    {
        HardwareInterfaceType = resource.InterfaceType;
        ResourceClass = resource.ResourceClass;
        // Byte streams (serial ports and sockets) have no END line, so their reads end at '\n'.
        TerminationCharacterEnabled = HardwareInterfaceType == HardwareInterfaceType.Serial || ResourceClass == "SOCKET";
    }

    public HardwareInterfaceType HardwareInterfaceType { get; }
    public string ResourceClass { get; }
    public bool TerminationCharacterEnabled { get; set; }
    public bool SendEndEnabled { get; set; } = true;
    public IMessageBasedRawIO RawIO => this;

    public void Read(byte[] buffer, long index, long count, out long actualCount, out ReadStatus readStatus)
    {
        ArgumentNullException.ThrowIfNull(buffer);
        actualCount = Read(buffer.AsSpan(checked((int)index), checked((int)count)), out readStatus);
    }

    public unsafe void Read(byte* buffer, long index, long count, out long actualCount, out ReadStatus readStatus)
    {
        actualCount = Read(new Span<byte>(buffer + index, checked((int)count)), out readStatus);
    }

    public void Write(byte[] buffer, long index, long count)
    {
        ArgumentNullException.ThrowIfNull(buffer);
        Write(buffer.AsSpan(checked((int)index), checked((int)count)));
    }

    public unsafe void Write(byte* buffer, long index, long count)
    {
        Write(new ReadOnlySpan<byte>(buffer + index, checked((int)count)));
    }

    public void Dispose()
    {
        _disposed = true;
    }

    private int Read(Span<byte> destination, out ReadStatus readStatus)
    {
        lock (_syncRoot)
        {
            ObjectDisposedException.ThrowIf(_disposed, this);
            readStatus = ReadStatus.Unknown;
            if (_pending.Count == 0)
                throw new IOTimeoutException(0, Array.Empty<byte>(), "Nothing to read: the loopback device holds no data.");

            int n = 0;
            while (n < destination.Length && n < _pending.Count)
            {
                byte b = _pending[n];
                destination[n++] = b;
                if (_ends.Count > 0 && _ends[0] == n)
                {
                    readStatus = ReadStatus.EndReceived;
                    break;
                }
                if (TerminationCharacterEnabled && b == TerminationCharacter)
                {
                    readStatus = ReadStatus.TerminationCharacterEncountered;
                    break;
                }
            }

            _pending.RemoveRange(0, n);
            for (int i = _ends.Count - 1; i >= 0; --i)
            {
                _ends[i] -= n;
                if (_ends[i] <= 0)
                    _ends.RemoveAt(i);
            }
            return n;
        }
    }

    private void Write(ReadOnlySpan<byte> source)
    {
        lock (_syncRoot)
        {
            ObjectDisposedException.ThrowIf(_disposed, this);
            _pending.AddRange(source.ToArray());
            // An END after nothing new would end an empty message; it is only recorded once.
            if (SendEndEnabled && _pending.Count > 0 && (_ends.Count == 0 || _ends[^1] != _pending.Count))
                _ends.Add(_pending.Count);
        }
    }
}
