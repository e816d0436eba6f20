using System.Text;
using Calvarix.Visa;
using Calvarix.Visa.FormattedIO;
using LoopbackVisa;

namespace Calvarix.Visa.Tests;

/// <summary>Sessions on the loopback stand-in and a look at what reached its device.</summary>
internal static class Loopback
{
    public const string Gpib = "GPIB0::5::INSTR", Socket = "TCPIP0::host::5025::SOCKET", Serial = "ASRL1::INSTR";

    public static MessageBasedFormattedIO Open(string resource, out IMessageBasedSession session)
    {
        (HardwareInterfaceType type, short number, string resourceClass) = resource switch
        {
            Gpib => (HardwareInterfaceType.Gpib, (short)0, "INSTR"),
            Socket => (HardwareInterfaceType.Tcp, (short)0, "SOCKET"),
            _ => (HardwareInterfaceType.Serial, (short)1, "INSTR"),
        };
        session = new LoopbackSession(new ParseResult(resource, type, number, resourceClass, resource, ""));
        return new MessageBasedFormattedIO(session);
    }

    public static MessageBasedFormattedIO Open(string resource) => Open(resource, out _);

    /// <summary>Everything the device holds, read raw, with '|' where a message ended (END).</summary>
    public static string Sent(IMessageBasedSession session)
    {
        StringBuilder text = new();
        byte[] buffer = new byte[4096];
        try
        {
            while (true)
            {
                session.RawIO.Read(buffer, 0, buffer.Length, out long count, out ReadStatus status);
                text.Append(Encoding.Latin1.GetString(buffer, 0, (int)count)).Append(status == ReadStatus.EndReceived ? "|" : "");
            }
        }
        catch (IOTimeoutException)
        {
        }
        return text.ToString();
    }
}
