using System.Reflection;
using System.Runtime.Loader;
using Calvarix.Visa.ConflictManager;
using Calvarix.Visa.Internal;
using Calvarix.Visa.FormattedIO;
using static Calvarix.Visa.Tests.Loopback;
using CM = Calvarix.Visa.ConflictManager.ConflictManager;

namespace Calvarix.Visa.Tests;

/// <summary>GlobalResourceManager over the loopback stand-in installed as A, B and C in a fresh conflict table per test.</summary>
[Collection(ConflictTableCollection.Name)]
public sealed class GlobalResourceManagerTests : IDisposable
{
    private static readonly Guid A = Guid.Parse("3f0c1a2b-1111-4a5b-8c6d-7e8f9a0b1c2d"), B = Guid.Parse("3f0c1a2b-2222-4a5b-8c6d-7e8f9a0b1c2d"),
        C = Guid.Parse("3f0c1a2b-3333-4a5b-8c6d-7e8f9a0b1c2d");
    private static readonly HardwareInterface GpibInterface = new((int)HardwareInterfaceType.Gpib, 0, "INSTR");
    private readonly string _dir = Directory.CreateTempSubdirectory("grm").FullName;
    private readonly string _table;
    private readonly string? _previousTable;

    public GlobalResourceManagerTests()
    {
        _table = Path.Combine(_dir, "conflicts.txt");
        Install(Installed(A), Installed(B));
        _previousTable = ConflictTableCollection.UseTableFile(_table);
    }

    public void Dispose()
    {
        ConflictTableCollection.UseTableFile(_previousTable);
        Directory.Delete(_dir, true);
    }

    private void Install(params string[] lines) => File.WriteAllLines(_table, lines);

    private static Guid Id(char name) => name switch { 'A' => A, 'B' => B, _ => C };

    private static char Name(VisaImplementation? visa) => visa == null ? '-' : "ABC"[new[] { A, B, C }.ToList().IndexOf(visa.HandlerId)];

    /// <summary>What the flushed table file records for GPIB0 INSTR: the handlers in order, then the chosen one and how.</summary>
    private static string Recorded()
    {
        using var m = new CM();
        m.ReloadFile();
        char chosen = Name(m.GetChosenHandler(ApiType.DotNet, GpibInterface, out HandlerType type));
        return string.Concat(m.GetHandlers(ApiType.DotNet, GpibInterface).Select(Name)) + $" {chosen} {type}";
    }

    private static VisaImplementation Visa(Guid id) => new(id, 0x4C42, Location, "", "", ApiType.DotNet);

    [Fact]
    public void FindListsEachMatchingResourceOnceAcrossImplementations()
    {
        Assert.Equal(new[] { Gpib, Socket, Serial }, GlobalResourceManager.Find());
        Assert.Equal(new[] { Socket, Serial }, GlobalResourceManager.Find("[AT]?*"));
    }

    [Fact]
    public void FindKeepsOneNamePerExpandedNameAndNamesNoImplementationCanParse()
    {
        string? listed = Environment.GetEnvironmentVariable("LoopbackVisaResources");
        Environment.SetEnvironmentVariable("LoopbackVisaResources", "GPIB0::5::INSTR;gpib0::5;odd name");
        try
        {
            Assert.Equal(new[] { Gpib, "odd name" }, GlobalResourceManager.Find());
        }
        finally
        {
            Environment.SetEnvironmentVariable("LoopbackVisaResources", listed);
        }
    }

    [Theory]
    [InlineData("USB?*", typeof(VisaException))]
    [InlineData("", typeof(ArgumentException))]
    [InlineData(null, typeof(ArgumentException))]
    public void FindRejectsPatternsThatMatchNothingOrAreEmpty(string? pattern, Type expected)
    {
        Assert.IsType(expected, Record.Exception(() => GlobalResourceManager.Find(pattern!)));
    }

    [Fact]
    public void ParseReadsTheNameAndTryParseSaysWhetherAnyImplementationCould()
    {
        ParseResult result = GlobalResourceManager.Parse("tcpip0::host::5025::socket");
        Assert.Equal((HardwareInterfaceType.Tcp, 0, "SOCKET", "tcpip0::host::5025::socket", "TCPIP0::host::5025::SOCKET"),
            (result.InterfaceType, result.InterfaceNumber, result.ResourceClass, result.OriginalResourceName, result.ExpandedUnaliasedName));
        Assert.Single(new HashSet<ParseResult> { result, GlobalResourceManager.Parse("TCPIP0::HOST::5025::SOCKET") });
        Assert.True(GlobalResourceManager.TryParse(Serial, out result));
        Assert.Equal((HardwareInterfaceType.Serial, 1, "INSTR"), (result.InterfaceType, result.InterfaceNumber, result.ResourceClass));
        Assert.False(GlobalResourceManager.TryParse("no resource name", out _));
        Assert.Throws<VisaException>(() => GlobalResourceManager.Parse("no resource name"));
    }

    [Fact]
    public void OpenGivesAVendorSessionForFormattedIOAndRecordsTheChoiceInTheFile()
    {
        IVisaSession[] sessions =
        {
            GlobalResourceManager.Open(Gpib),
            GlobalResourceManager.Open(Gpib, AccessModes.None, 100),
            GlobalResourceManager.Open(Gpib, AccessModes.None, 100, out ResourceOpenStatus status),
        };
        Assert.Equal(ResourceOpenStatus.Unknown, status);
        foreach (IVisaSession session in sessions)
        {
            var io = new MessageBasedFormattedIO((IMessageBasedSession)session);
            io.WriteLine("*IDN?");
            Assert.Equal("*IDN?", io.ReadLine());
        }
        // The session's type comes from the vendor folder, in a load context of its own.
        var vendorAssembly = sessions[0].GetType().Assembly;
        Assert.StartsWith(Path.Combine(AppContext.BaseDirectory, "VisaVendorAssemblies", "4C42", "5.6", "LoopbackVisa"), vendorAssembly.Location);
        Assert.NotSame(AssemblyLoadContext.Default, AssemblyLoadContext.GetLoadContext(vendorAssembly));
        Assert.Equal("AB A ChosenByResourceManager", Recorded());
    }

    [Theory]
    [InlineData("GPIB0::9::INSTR", typeof(VisaException))]
    [InlineData("no resource name", typeof(VisaException))]
    [InlineData("", typeof(ArgumentException))]
    public void OpenThrowsForANameNoImplementationCanOpen(string resource, Type expected)
    {
        Assert.IsType(expected, Record.Exception(() => GlobalResourceManager.Open(resource)));
    }

    [Fact]
    public void AHandlerTheUserChoseIsUsedFirst()
    {
        using (var m = new CM())
        {
            m.CreateHandler(GpibInterface, Visa(B), HandlerType.ChosenByUser);
            m.FlushConflictFile(FlushBehavior.OverwriteAlways);
        }
        GlobalResourceManager.Open(Gpib).Dispose();
        Assert.Equal("B B ChosenByUser", Recorded());
    }

    /// <summary>C names a class its assembly lacks: as the user's choice its failure stands; as the resource manager's it is replaced.</summary>
    [Theory]
    [InlineData(HandlerType.ChosenByUser, false)]
    [InlineData(HandlerType.ChosenByResourceManager, true)]
    public void AChosenHandlerThatFailsIsReplacedOnlyIfTheUserDidNotChooseIt(HandlerType chosenBy, bool opens)
    {
        Install(Installed(A), Installed(C, location: "LoopbackVisa.NoSuchResourceManager, LoopbackVisa"));
        using (var m = new CM())
        {
            m.ReloadFile();
            m.CreateHandler(GpibInterface, Visa(C), chosenBy);
            m.FlushConflictFile(FlushBehavior.OverwriteAlways);
        }
        Exception? failure = Record.Exception(() => GlobalResourceManager.Open(Gpib).Dispose());
        Assert.Equal(opens, failure == null);
        Assert.Equal(opens ? "A A ChosenByResourceManager" : "C C ChosenByUser", Recorded());
    }

    /// <summary>Installed A, B, C: the preferred one is swapped to the front, disabled ones are skipped.</summary>
    [Theory]
    [InlineData(null, true, "ABC")]
    [InlineData('C', true, "CBA")]
    [InlineData(null, false, "BC")]
    [InlineData('A', false, "BC")]
    public void OpenTriesThePreferredImplementationFirstAndSkipsDisabledOnes(char? preferred, bool aEnabled, string order)
    {
        Install(Installed(A, aEnabled), Installed(B), Installed(C));
        if (preferred is char p)
        {
            using var m = new CM();
            m.ReloadFile();
            m.SetPreferredVisa(Visa(Id(p)));
            m.FlushConflictFile(FlushBehavior.OverwriteAlways);
        }
        GlobalResourceManager.Open(Gpib).Dispose();
        Assert.Equal($"{order} {order[0]} ChosenByResourceManager", Recorded());
        Assert.Equal(new[] { Gpib, Socket, Serial }, GlobalResourceManager.Find());
    }

    /// <summary>An installed implementation whose parser answers null for every name it finds.</summary>
    public sealed class NullParsingResourceManager : IResourceManager
    {
        public IEnumerable<string> Find(string pattern) => new[] { Gpib };
        public ParseResult Parse(string resourceName) => null!;
        public IVisaSession Open(string resourceName, AccessModes accessModes, int timeoutMilliseconds, out ResourceOpenStatus openStatus) => throw new NotSupportedException();
        public void Dispose() { }
    }

    [Fact]
    public void AParserAnsweringNullCountsAsUnableToParse()
    {
        Install(Installed(A, location: typeof(NullParsingResourceManager).FullName + ", Calvarix.Visa.Tests"), Installed(B));
        Assert.Equal(new[] { Gpib, Socket, Serial }, GlobalResourceManager.Find());
    }

    [Fact]
    public void AVendorDependencyNoContextFindsFailsToLoad()
    {
        var host = new AssemblyLoadContext("host");
        using var resolver = new VisaAssemblyResolver("LoopbackVisa", "4C42", host);
        AssemblyLoadContext vendor = AssemblyLoadContext.GetLoadContext(host.LoadFromAssemblyName(new AssemblyName("LoopbackVisa")))!;
        Assert.Throws<FileNotFoundException>(() => vendor.LoadFromAssemblyName(new AssemblyName("NoSuchDependency")));
    }

    [Fact]
    public void WithNothingInstalledEveryLookupFails()
    {
        Install();
        Assert.Throws<VisaException>(() => GlobalResourceManager.Find());
        Assert.Throws<VisaException>(() => GlobalResourceManager.Parse(Gpib));
        Assert.False(GlobalResourceManager.TryParse(Gpib, out _));
        Assert.Throws<VisaException>(() => GlobalResourceManager.Open(Gpib));
    }

    [Fact]
    public void VersionsAreThisAssemblysAndTheSpecificationItFollows()
    {
        Assert.Equal(typeof(GlobalResourceManager).Assembly.GetName().Version, GlobalResourceManager.ImplementationVersion);
        Assert.Equal(new Version(5, 5, 0, 0), GlobalResourceManager.SpecificationVersion);
    }
}
