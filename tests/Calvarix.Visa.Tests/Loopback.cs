using System.Text;
using Calvarix.Visa;
using Calvarix.Visa.FormattedIO;

namespace Calvarix.Visa.Tests;

/// <summary>
/// The loopback stand-in installed as a vendor's VISA (the test build deploys it, see
/// DeployLoopbackVisa.targets), sessions opened on it through GlobalResourceManager, and a look at
/// what reached its device.
/// </summary>
internal static class Loopback
{
    public const string Gpib = "GPIB0::5::INSTR", Socket = "TCPIP0::host::5025::SOCKET", Serial = "ASRL1::INSTR";
    public const string Location = "LoopbackVisa.LoopbackResourceManager, LoopbackVisa";

    // GlobalResourceManager leaves callers on several threads to take turns with its conflict manager.
    private static readonly object _gate = new();

    /// <summary>The vendor folder, the stand-in's resources and a table that installs it, set before GlobalResourceManager is first used.</summary>
    static Loopback()
    {
        Environment.SetEnvironmentVariable("CalvarixVisaVendorAssembliesPath", Path.Combine(AppContext.BaseDirectory, "VisaVendorAssemblies"));
        Environment.SetEnvironmentVariable("LoopbackVisaResources", string.Join(';', Gpib, Socket, Serial));
        string table = Path.Combine(AppContext.BaseDirectory, "loopback-conflicts.txt");
        File.WriteAllLines(table, new[] { Installed(Guid.NewGuid()) });
        ConflictTableCollection.UseTableFile(table);
    }

    /// <summary>The conflict table line that installs the stand-in (vendor id 0x4C42, the folder it is deployed to).</summary>
    public static string Installed(Guid id, bool enabled = true, string location = Location) =>
        $"installed\t0\t0x4C42\t{id}\t{(enabled ? 1 : 0)}\t{location}\tLoopback VISA";

    public static MessageBasedFormattedIO Open(string resource, out IMessageBasedSession session)
    {
        lock (_gate)
        {
            session = (IMessageBasedSession)GlobalResourceManager.Open(resource);
        }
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
