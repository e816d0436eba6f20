/*
 * Tests the conflict manager against a table file that each test writes into its own temporary
 * directory and names through a native environment variable. The collection class sets and
 * restores that variable through libc. The test constructor writes the installed implementations
 * before pointing the variable at the file, so every manager a test opens reads that file. Dispose
 * restores the earlier value and deletes the directory. Tests create, choose and remove handler
 * records, set the preferred implementation, flush and reload, and check that stale entries are
 * dropped, that disposal is enforced and that native failures surface as the expected exception
 * types.
 */
using System.Runtime.InteropServices;
using Calvarix.Visa.ConflictManager;
using CM = Calvarix.Visa.ConflictManager.ConflictManager;

namespace Calvarix.Visa.Tests;

/// <summary>Every test class that touches the native conflict table (one per process) joins this collection.</summary>
[CollectionDefinition(Name, DisableParallelization = true)]
public sealed class ConflictTableCollection
{
    /// <summary>
    /// The collection name ties together every class using the shared table, and
    /// DisableParallelization keeps them from running beside other collections, because the
    /// environment variable belongs to the whole process.
    /// </summary>
    public const string Name = "Conflict table";
    public const string TableVariable = "CALVARIX_VISACM_TABLE";

    /// <summary>
    /// Names the table file in the native environment, where the library reads it (on Unix,
    /// Environment.SetEnvironmentVariable changes only the managed copy); null removes it.
    /// Returns the name it had before.
    /// </summary>
    public static string? UseTableFile(string? path)
    {
        // PtrToStringUTF8 turns the null pointer getenv gives for an unset variable into null, so
        // passing the returned value back later unsets the variable again.
        string? previous = Marshal.PtrToStringUTF8(getenv(TableVariable));
        // setenv is called with overwrite 1 so an existing value is replaced; any nonzero status
        // from setenv or unsetenv throws, and the old name is then not returned.
        if ((path == null ? unsetenv(TableVariable) : setenv(TableVariable, path, 1)) != 0)
        {
            throw new InvalidOperationException("setenv failed");
        }
        return previous;
    }

    /// <summary>
    /// These bind to the C library's environment functions, which change the process environment
    /// the native conflict library sees.
    /// </summary>
    [DllImport("libc")] private static extern IntPtr getenv(string name);
    [DllImport("libc")] private static extern int setenv(string name, string value, int overwrite);
    [DllImport("libc")] private static extern int unsetenv(string name);
}

/// <summary>Runs ConflictManager over the native stand-in, each test on a fresh table file that installs A and B.</summary>
[Collection(ConflictTableCollection.Name)]
public sealed class ConflictManagerTests : IDisposable
{
    /// <summary>
    /// Fixed identifiers let tests compare HandlerId values with the rows written in the
    /// constructor; A is written with braces and B without, so both spellings must be read.
    /// </summary>
    private static readonly Guid A = Guid.Parse("0b1e6c5a-4f1d-4c3e-9a52-6f1d2e3c4b5a"), B = Guid.Parse("7c2d4e6f-8a9b-4c0d-9e1f-a2b3c4d5e6f7");
    /// <summary>
    /// Two interfaces used as handler keys: GPIB board 0 with resource class INSTR, and a TCP
    /// socket with number -1 and class socket.
    /// </summary>
    private static readonly HardwareInterface Gpib = new((int)HardwareInterfaceType.Gpib, 0, "INSTR"), Socket = new((int)HardwareInterfaceType.Tcp, -1, "socket");
    private readonly string? _previousTable;
    /// <summary>
    /// Field initializers run before the constructor body, so the directory exists when the
    /// constructor builds the table path; xUnit makes a new instance per test, so each test gets
    /// its own directory.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("visacm").FullName;
    private readonly string _table;

    public ConflictManagerTests()
    {
        _table = Path.Combine(_dir, "conflicts.txt");
        // Rows are tab-separated; 0x1234 and 4660 are the same id in hex and decimal, B's row has
        // no comments column and reads back with empty comments, and the third row's API column is
        // 1, so the DotNet listing yields only A and B.
        Install($"installed\t0\t0x1234\t{{{A}}}\t1\tVendorA.ResourceManager, VendorA\tVendor A\tfirst",
            $"installed\t0\t4660\t{B}\t1\tVendorB.ResourceManager, VendorB\tVendor B",
            $"installed\t1\t0x1234\t{Guid.NewGuid()}\t1\tOther.Api, Other\tOther API\t");
        // The variable is pointed at the file only after the rows exist, and its earlier value is
        // kept so Dispose can put it back.
        _previousTable = ConflictTableCollection.UseTableFile(_table);
    }

    public void Dispose()
    {
        // Restoring uses the value saved in the constructor, so it also undoes a test that
        // repointed the variable itself.
        ConflictTableCollection.UseTableFile(_previousTable);
        Directory.Delete(_dir, true);
    }

    /// <summary>Writes installed implementations into the table file, as an installer does.</summary>
    private void Install(params string[] lines) => File.AppendAllLines(_table, lines);

    /// <summary>
    /// In the table the constructor writes, the first two DotNet implementations are A then B.
    /// </summary>
    private static (VisaImplementation a, VisaImplementation b) Installed(CM m)
    {
        var visas = m.GetInstalledVisas(ApiType.DotNet);
        return (visas[0], visas[1]);
    }

    /// <summary>
    /// A fresh GUID that no table row lists, used to exercise the paths that drop entries of
    /// implementations no longer installed.
    /// </summary>
    private static VisaImplementation NotInstalled() => new(Guid.NewGuid(), 1, "Gone.ResourceManager, Gone", "Gone", "", ApiType.DotNet);

    [Fact]
    public void InstalledVisasAreListedAndEnabledIsReadAndChangedThroughOwnManagers()
    {
        using var m = new CM();
        var visas = m.GetInstalledVisas(ApiType.DotNet);
        Assert.Equal(new[] { A, B }, visas.Select(v => v.HandlerId));
        Assert.Equal((0x1234, "VendorA.ResourceManager, VendorA", "Vendor A", "first"),
            (visas[0].ResourceManufacturerId, visas[0].Location, visas[0].FriendlyName, visas[0].Comments));
        Assert.Equal((4660, "", ApiType.DotNet), (visas[1].ResourceManufacturerId, visas[1].Comments, visas[1].ApiType));
        // Enabled is changed through the implementation object and reaches the manager it came
        // from: only B flips, and the manager becomes dirty.
        Assert.True(visas[1].Enabled);
        visas[1].Enabled = false;
        Assert.False(visas[1].Enabled);
        Assert.True(visas[0].Enabled);
        Assert.True(m.IsDirty);
        // Flushing and then reloading shows the change was written to the file, not just held in
        // memory.
        m.FlushConflictFile(FlushBehavior.OverwriteAlways);
        m.ReloadFile();
        Assert.False(m.GetInstalledVisas(ApiType.DotNet)[1].Enabled);
    }

    [Fact]
    public void PreferredVisaIsKeptAndOneNoLongerInstalledIsPurgedFromTheFile()
    {
        using var m = new CM();
        // A freshly written table has no preferred implementation.
        Assert.Null(m.GetPreferredVisa(ApiType.DotNet));
        var (_, b) = Installed(m);
        m.SetPreferredVisa(b);
        Assert.Equal(b, m.GetPreferredVisa(ApiType.DotNet));
        m.FlushConflictFile(FlushBehavior.OverwriteAlways);
        // The assertions expect a preferred entry for an implementation absent from the table to
        // read back as null while leaving the manager clean.
        m.SetPreferredVisa(NotInstalled());
        Assert.Null(m.GetPreferredVisa(ApiType.DotNet));
        Assert.False(m.IsDirty);
        // After the reload the preferred entry is still absent, so the drop reached the file; the
        // handler made next makes the table dirty again without bringing the entry back.
        m.ReloadFile();
        m.CreateHandler(Gpib, b, HandlerType.NotChosen);
        Assert.Null(m.GetPreferredVisa(ApiType.DotNet));
        Assert.True(m.IsDirty);
    }

    [Fact]
    public void HandlersAreCreatedChosenListedAndRemoved()
    {
        using var m = new CM();
        var (a, b) = Installed(m);
        m.CreateHandler(Gpib, a, HandlerType.NotChosen);
        m.CreateHandler(Gpib, b, HandlerType.ChosenByResourceManager, "opened it");
        m.CreateHandler(Socket, a, HandlerType.ChosenByResourceManager);
        // Interfaces and handlers come back in the order their records were first made.
        Assert.Equal(new[] { Gpib, Socket }, m.GetInterfaces(ApiType.DotNet));
        Assert.Equal(new[] { a, b }, m.GetHandlers(ApiType.DotNet, Gpib));
        Assert.Equal(b, m.GetChosenHandler(ApiType.DotNet, Gpib));

        // A record made again for the same implementation changes in place; the first choice of
        // the resource manager counts, and the user's choice wins over it.
        m.CreateHandler(Gpib, a, HandlerType.ChosenByResourceManager);
        // a and b are now both chosen by the resource manager; a wins because its record comes
        // first, even though b was chosen earlier.
        Assert.Equal(a, m.GetChosenHandler(ApiType.DotNet, Gpib));
        m.CreateHandler(Gpib, b, HandlerType.ChosenByUser);
        // Re-creating the records for a and b changed them in place, so neither is listed twice.
        Assert.Equal(new[] { a, b }, m.GetHandlers(ApiType.DotNet, Gpib));
        Assert.Equal(b, m.GetChosenHandler(ApiType.DotNet, Gpib, out var type));
        Assert.Equal(HandlerType.ChosenByUser, type);

        m.RemoveHandler(Gpib, b);
        Assert.Equal(new[] { a }, m.GetHandlers(ApiType.DotNet, Gpib));
        m.RemoveHandlers(ApiType.DotNet, Gpib);
        // With no records left on the interface, the out type reports NotChosen and the interface
        // drops out of GetInterfaces.
        Assert.Null(m.GetChosenHandler(ApiType.DotNet, Gpib, out type));
        Assert.Equal(HandlerType.NotChosen, type);
        Assert.Equal(new[] { Socket }, m.GetInterfaces(ApiType.DotNet));
        Assert.Empty(m.GetHandlers(ApiType.DotNet, Gpib));

        m.CreateHandler(Gpib, b, HandlerType.NotChosen);
        // Removing by implementation clears a from every interface: Socket, which had only a,
        // disappears, while Gpib keeps b.
        m.RemoveHandlers(a);
        Assert.Equal(new[] { Gpib }, m.GetInterfaces(ApiType.DotNet));
        // Removing by API alone empties every interface.
        m.RemoveHandlers(ApiType.DotNet);
        Assert.Empty(m.GetInterfaces(ApiType.DotNet));
    }

    [Fact]
    public void ReadersDropHandlersOfImplementationsNoLongerInstalledAndFlush()
    {
        using var m = new CM();
        var (a, _) = Installed(m);
        // The user's choice names an implementation absent from the table, so it outranks a's
        // resource-manager choice until a reader discards it.
        m.CreateHandler(Gpib, NotInstalled(), HandlerType.ChosenByUser);
        m.CreateHandler(Gpib, a, HandlerType.ChosenByResourceManager);
        // The read that discards the stale record returns null instead of falling back to a, and
        // it writes the discard at once, leaving the manager clean; only the following call
        // returns a.
        Assert.Null(m.GetChosenHandler(ApiType.DotNet, Gpib));
        Assert.False(m.IsDirty);
        Assert.Equal(a, m.GetChosenHandler(ApiType.DotNet, Gpib));

        m.CreateHandler(Gpib, NotInstalled(), HandlerType.NotChosen);
        Assert.True(m.IsDirty);
        // GetHandlers also drops the stale record and writes the change, and the reload shows the
        // record stayed out of the file.
        Assert.Equal(new[] { a }, m.GetHandlers(ApiType.DotNet, Gpib));
        Assert.False(m.IsDirty);
        m.ReloadFile();
        Assert.Equal(new[] { a }, m.GetHandlers(ApiType.DotNet, Gpib));
    }

    [Fact]
    public void FlushedTableIsWhatALaterManagerReloads()
    {
        using (var m = new CM())
        {
            var (a, b) = Installed(m);
            // ConflictFilePath follows the environment variable set in the constructor.
            Assert.Equal(_table, m.ConflictFilePath);
            Assert.False(m.IsDirty);
            // The comment contains a tab, the column separator of the table rows, yet the reload
            // below must still read this record.
            m.CreateHandler(Gpib, a, HandlerType.ChosenByResourceManager, "tab\there");
            m.SetPreferredVisa(b);
            Assert.True(m.IsDirty);
            // No other writer touched the file after this manager loaded it, so the newer-file
            // flag is false.
            m.FlushConflictFile(FlushBehavior.OverwriteAlways, out bool fileOnDiskWasNewer);
            Assert.False(fileOnDiskWasNewer);
            Assert.False(m.IsDirty);
            // This change comes after the last flush and is never flushed, so it is lost when m is
            // disposed and n sees only Gpib.
            m.CreateHandler(Socket, b, HandlerType.NotChosen);
        }
        using var n = new CM();
        n.ReloadFile();
        var (a2, b2) = Installed(n);
        Assert.Equal(new[] { Gpib }, n.GetInterfaces(ApiType.DotNet));
        Assert.Equal(a2, n.GetChosenHandler(ApiType.DotNet, Gpib, out var type));
        Assert.Equal(HandlerType.ChosenByResourceManager, type);
        Assert.Equal(b2, n.GetPreferredVisa(ApiType.DotNet));
    }

    [Fact]
    public void ImplementationInstalledWhileAManagerIsOpenIsSeenByTheNextAndFlushReportsTheNewerFile()
    {
        using var m = new CM();
        var (a, _) = Installed(m);
        // This row's flag column is 0, yet it still counts among the three installed
        // implementations the next manager lists.
        Install($"installed\t0\t0x0001\t{Guid.NewGuid()}\t0\tVendorC.ResourceManager, VendorC\tVendor C");
        using (var n = new CM())
        {
            Assert.Equal(3, n.GetInstalledVisas(ApiType.DotNet).Count);
        }
        m.CreateHandler(Gpib, a, HandlerType.NotChosen);
        Install($"installed\t0\t0x0002\t{Guid.NewGuid()}\t1\tVendorD.ResourceManager, VendorD\tVendor D");
        using (var n = new CM())
        {
            Assert.Equal(3, n.GetInstalledVisas(ApiType.DotNet).Count);
        }
        // The file was appended to after m loaded it, so the flush reports that the file on disk
        // was newer.
        m.FlushConflictFile(FlushBehavior.OverwriteAlways, out bool fileOnDiskWasNewer);
        Assert.True(fileOnDiskWasNewer);
    }

    [Fact]
    public void StoreConflictsOnlyFlushKeepsInterfacesWithSeveralHandlersAndClearTableEmptiesAll()
    {
        using var m = new CM();
        var (a, b) = Installed(m);
        m.CreateHandler(Gpib, a, HandlerType.NotChosen);
        m.CreateHandler(Gpib, b, HandlerType.ChosenByResourceManager);
        m.CreateHandler(Socket, a, HandlerType.ChosenByResourceManager);
        m.SetPreferredVisa(a);
        // The try/finally puts the flag back even if the flush throws, so the rest of the test
        // runs in the normal mode.
        m.StoreConflictsOnly = true;
        try
        {
            Assert.True(m.StoreConflictsOnly);
            m.FlushConflictFile(FlushBehavior.OverwriteAlways);
        }
        finally
        {
            m.StoreConflictsOnly = false;
        }
        // The flag only shapes what is written: memory still holds both interfaces, but the
        // reloaded file keeps Gpib, which had two handlers, drops Socket with its single handler,
        // and keeps the preferred implementation.
        Assert.Equal(new[] { Gpib, Socket }, m.GetInterfaces(ApiType.DotNet));
        m.ReloadFile();
        Assert.Equal(new[] { Gpib }, m.GetInterfaces(ApiType.DotNet));
        Assert.Equal(a, m.GetPreferredVisa(ApiType.DotNet));

        // ClearTable empties the in-memory table, installed implementations included, and marks it
        // dirty; nothing is flushed, so reloading brings A and B back from the file.
        m.ClearTable();
        Assert.True(m.IsDirty);
        Assert.Empty(m.GetInstalledVisas(ApiType.DotNet));
        Assert.Empty(m.GetInterfaces(ApiType.DotNet));
        Assert.Null(m.GetPreferredVisa(ApiType.DotNet));
        m.ReloadFile();
        Assert.Equal(2, m.GetInstalledVisas(ApiType.DotNet).Count);
    }

    [Fact]
    public void EveryMemberThrowsAfterDispose()
    {
        // Dispose runs twice to show that a second call does not throw; afterwards every member,
        // each overload included, must throw ObjectDisposedException.
        var m = new CM();
        var (a, _) = Installed(m);
        m.Dispose();
        m.Dispose();
        Action[] calls =
        {
            () => _ = m.StoreConflictsOnly, () => m.StoreConflictsOnly = true, () => _ = m.ConflictFilePath, () => _ = m.IsDirty,
            m.ClearTable, () => m.CreateHandler(Gpib, a, HandlerType.NotChosen), () => m.CreateHandler(Gpib, a, HandlerType.NotChosen, ""),
            () => m.FlushConflictFile(FlushBehavior.OverwriteAlways), () => m.FlushConflictFile(FlushBehavior.OverwriteAlways, out _),
            () => m.GetChosenHandler(ApiType.DotNet, Gpib), () => m.GetChosenHandler(ApiType.DotNet, Gpib, out _),
            () => m.GetHandlers(ApiType.DotNet, Gpib), () => m.GetInstalledVisas(ApiType.DotNet), () => m.GetInterfaces(ApiType.DotNet),
            () => m.GetPreferredVisa(ApiType.DotNet), m.ReloadFile, () => m.RemoveHandler(Gpib, a), () => m.RemoveHandlers(ApiType.DotNet),
            () => m.RemoveHandlers(ApiType.DotNet, Gpib), () => m.RemoveHandlers(a), () => m.SetPreferredVisa(a),
        };
        // Assert.All runs every call and reports each one that fails to throw.
        Assert.All(calls, call => Assert.Throws<ObjectDisposedException>(call));
    }

    [Theory]
    [InlineData("handler type the table does not know", typeof(ArgumentException))]
    [InlineData("empty resource class", typeof(ArgumentException))]
    [InlineData("null comments", typeof(ArgumentNullException))]
    [InlineData("table file that cannot be read", typeof(InvalidOperationException))]
    [InlineData("table file that cannot be written", typeof(VisaException))]
    public void NegativeStatusReachesTheCallerAsTheMappedException(string fault, Type expected)
    {
        // A path inside a directory that does not exist makes the flush fail; Dispose still
        // restores the variable from the value saved in the constructor.
        if (fault == "table file that cannot be written")
        {
            ConflictTableCollection.UseTableFile(Path.Combine(_dir, "missing", "conflicts.txt"));
        }
        using var m = new CM();
        var a = new VisaImplementation(A, 0x1234, "", "", "", ApiType.DotNet);
        // (HandlerType)7 lies outside the named handler types, and the read fault overwrites the
        // table with text not in the row format before reloading.
        Action call = fault switch
        {
            "handler type the table does not know" => () => m.CreateHandler(Gpib, a, (HandlerType)7),
            "empty resource class" => () => m.CreateHandler(new HardwareInterface((int)HardwareInterfaceType.Gpib, 0, ""), a, HandlerType.NotChosen),
            "null comments" => () => m.CreateHandler(Gpib, a, HandlerType.NotChosen, null!),
            "table file that cannot be read" => () => { File.WriteAllText(_table, "not a conflict table\n"); m.ReloadFile(); },
            _ => () => m.FlushConflictFile(FlushBehavior.OverwriteAlways),
        };
        // Record.Exception returns null when nothing is thrown, and IsType rejects null, so each
        // case must throw exactly the expected type.
        Assert.IsType(expected, Record.Exception(call));
    }
}
