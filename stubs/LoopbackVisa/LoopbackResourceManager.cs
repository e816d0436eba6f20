// Stand-in for a vendor's VISA resource manager. Its resources are the names listed, separated by
// ';', in the LoopbackVisaResources environment variable; Open gives a LoopbackSession for them.
using System.Text;
using System.Text.RegularExpressions;
using Calvarix.Visa;

namespace LoopbackVisa;

/// <summary>Finds, parses and opens the resources named in <see cref="ResourcesVariable"/>.</summary>
public sealed class LoopbackResourceManager : IResourceManager
{
    public const string ResourcesVariable = "LoopbackVisaResources";

    // Longer prefixes first, so GPIB-VXI is not read as GPIB.
    private static readonly Regex _resourceNamePattern = new(
        @"^(?<interface>GPIB-VXI|GPIB|VXI|ASRL|PXI|TCPIP|USB)(?<number>\d*)(?<parts>(::[^:]+)*)$",
        RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

    private static readonly string[] _classes = { "INSTR", "SOCKET", "INTFC", "BACKPLANE", "MEMACC", "SERVANT", "RAW" };

    private static IEnumerable<string> Resources =>
        (Environment.GetEnvironmentVariable(ResourcesVariable) ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

    public IEnumerable<string> Find(string pattern)
    {
        Regex expression = new("^" + ToRegex(pattern) + "$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        return Resources.Where(name => expression.IsMatch(name)).ToList();
    }

    public ParseResult Parse(string resourceName)
    {
        Match match = _resourceNamePattern.Match(resourceName ?? "");
        if (!match.Success)
            throw new VisaException($"Cannot parse the resource name {resourceName}");

        string prefix = match.Groups["interface"].Value.ToUpperInvariant();
        HardwareInterfaceType type = prefix switch
        {
            "GPIB-VXI" => HardwareInterfaceType.GpibVxi,
            "GPIB" => HardwareInterfaceType.Gpib,
            "VXI" => HardwareInterfaceType.Vxi,
            "ASRL" => HardwareInterfaceType.Serial,
            "PXI" => HardwareInterfaceType.Pxi,
            "TCPIP" => HardwareInterfaceType.Tcp,
            _ => HardwareInterfaceType.Usb,
        };
        short number = match.Groups["number"].Value.Length == 0 ? (short)0 : short.Parse(match.Groups["number"].Value);

        List<string> parts = match.Groups["parts"].Value.Split("::", StringSplitOptions.RemoveEmptyEntries).ToList();
        string resourceClass = "INSTR";
        if (parts.Count > 0 && _classes.Contains(parts[^1], StringComparer.OrdinalIgnoreCase))
        {
            resourceClass = parts[^1].ToUpperInvariant();
            parts.RemoveAt(parts.Count - 1);
        }

        string expanded = string.Join("::", new[] { prefix + number }.Concat(parts).Append(resourceClass));
        return new ParseResult(resourceName!, type, number, resourceClass, expanded, "");
    }

    /// <summary>
    /// This stub ignores accessModes and timeoutMilliseconds, so it takes no lock and never waits,
    /// and it always reports ResourceOpenStatus.Unknown; VISA's open can take an exclusive or
    /// shared lock as the access mode asks and waits up to the timeout for it.
    /// </summary>
    public IVisaSession Open(string resourceName, AccessModes accessModes, int timeoutMilliseconds, out ResourceOpenStatus openStatus)
    {
        ParseResult parsed = Parse(resourceName);
        if (!Resources.Select(TryParse).Contains(parsed))
            throw new VisaException($"No loopback resource {resourceName}");

        openStatus = ResourceOpenStatus.Unknown;
        return new LoopbackSession(parsed);
    }

    /// <summary>
    /// Closes nothing here and leaves the manager usable, whereas disposing a VISA resource manager
    /// closes its session.
    /// </summary>
    public void Dispose()
    {
    }

    private ParseResult? TryParse(string resourceName)
    {
        try
        {
            return Parse(resourceName);
        }
        catch (VisaException)
        {
            return null;
        }
    }

    /// <summary>
    /// A VISA search expression as a regular expression: '?' is one character, '*' repeats what
    /// precedes it, "[...]" is a set; anything else stands for itself.
    /// </summary>
    private static string ToRegex(string pattern)
    {
        StringBuilder regex = new();
        for (int i = 0; i < pattern.Length; ++i)
        {
            char ch = pattern[i];
            int close = ch == '[' ? pattern.IndexOf(']', i + 1) : -1;
            if (ch == '?')
                regex.Append('.');
            else if (ch == '*' && regex.Length > 0)
                regex.Append('*');
            else if (close > i + 1)
            {
                regex.Append('[').Append(pattern, i + 1, close - i - 1).Append(']');
                i = close;
            }
            else
                regex.Append(Regex.Escape(ch.ToString()));
        }
        return regex.ToString();
    }
}
