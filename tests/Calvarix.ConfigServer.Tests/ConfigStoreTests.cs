/*
 * Exercises the configuration store from end to end. It builds the store in memory through
 * Sample.Build, then saves and loads it with and without schema validation. It reads the master
 * location from the registry value that Machine writes, finds sessions by name, installs one store
 * into another and refuses removals that would leave references dangling. All tests join the
 * Machine collection, so they run one at a time against the same temporary folder, registry value
 * and process default location.
 */
using System;
using System.IO;
using System.Xml.Schema;
using Xunit;

namespace Calvarix.ConfigServer.Tests
{
    [Collection(nameof(Machine))]
    public class ConfigStoreTests
    {
        [Fact]
        public void BuildsAStoreInMemoryAndRefusesChildrenOfTheWrongKind()
        {
            // Sample passes three APIs to the constructor, and each module must come back by name
            // as the concrete type that was added.
            ConfigStore store = Sample.Build();
            Assert.Equal(3, store.PublishedApis.Count);
            Assert.IsType<CalvarixNetSoftwareModule>(store.SoftwareModules["NetModule"]);
            Assert.Equal("Fgen.Driver", ((CalvarixComSoftwareModule)store.SoftwareModules["ComModule"]).ProgID);
            Assert.Equal("/lib/scope64.so", ((CalvarixCSoftwareModule)store.SoftwareModules["CModule"]).ModulePath64);
            // Both collections must hand back the very same instance, so a driver session is also
            // one of the store's sessions.
            Assert.Same(store.DriverSessions["DmmSession"], store.Sessions["DmmSession"]);
            // The session holds the store's own asset object, as Assert.Same proves.
            Assert.Same(store.HardwareAssets["Asset"], store.Sessions["DmmSession"].HardwareAsset);
            var settings = (CalvarixStructure)store.SoftwareModules["NetModule"].DataComponents["Settings"];
            Assert.Equal(5, ((CalvarixInteger)settings.DataComponents["Count"]).Value);
            // The path runs through nested physical names: CH1 holds an unnamed physical name,
            // which holds Range built with 0 and 3, so Max is 3.
            Assert.Equal(3, store.SoftwareModules["NetModule"].PhysicalNames["CH1"].PhysicalNames[""].PhysicalRanges["Range"].Max);
            // VirtualRange("Out", 1, 4, 0) in Sample gives Max 4.
            Assert.Equal(4, store.Sessions["FgenSession"].VirtualNames["Out"].VirtualRanges["Out"].Max);
            // A data component is not a valid top-level child of a store, so Add refuses it with
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => store.Add(new CalvarixString("Loose", "x")));
            // Each constructor refuses a child of the wrong kind: a session takes no physical
            // range, a C module no virtual name, and a physical name no virtual range.
            Assert.Throws<ArgumentException>(() => new Session("Bad", new PhysicalRange("Range", 0, 1)));
            Assert.Throws<ArgumentException>(() => new CalvarixCSoftwareModule("Bad", "b", "", "", new VirtualName("V", "CH1")));
            Assert.Throws<ArgumentException>(() => new PhysicalName("Bad", new VirtualRange("Range", 0, 1, 0)));
        }

        [Fact]
        public void SavesAndLoadsBackWithAndWithoutValidation()
        {
            string path = Machine.File("saved.config"), again = Machine.File("again.config"), bad = Machine.File("bad.config");
            // ProcessDefaultLocation is static and process-wide, and saving to
            // ConfigStoreLocation.ProcessDefault writes to it.
            ConfigStore.ProcessDefaultLocation = path;
            Sample.Build().Save(ConfigStoreLocation.ProcessDefault);
            // Validate throws on a schema error, so reaching the next line means the saved file
            // passed.
            ConfigStore.Validate(path);
            // The saved XML must not contain the literal text <CalvarixPhysicalName>.
            Assert.DoesNotContain("<CalvarixPhysicalName>", File.ReadAllText(path));
            // Loading by path, by the process default and without validation must each give the
            // same store.
            foreach (ConfigStore loaded in new[] { ConfigStore.Load(path), ConfigStore.Load(ConfigStoreLocation.ProcessDefault), ConfigStore.LoadWithoutValidation(path) })
            {
                // ActualLocation records the resolved file, so a load through ProcessDefault still
                // reports the path itself.
                Assert.Equal(path, loaded.ActualLocation);
                Assert.IsType<CalvarixCSoftwareModule>(loaded.SoftwareModules["CModule"]);
                // References are rebuilt on load: the logical name points at the same object that
                // DriverSessions holds.
                Assert.Same(loaded.DriverSessions["DmmSession"], loaded.LogicalNames["MyDmm"].Session);
                loaded.Save(again);
                // Saving a loaded store must reproduce the file text exactly, so for this sample
                // save and load are inverses.
                Assert.Equal(File.ReadAllText(path), File.ReadAllText(again));
            }
            // Clearing the static location keeps later tests in the collection from inheriting it.
            ConfigStore.ProcessDefaultLocation = null;
            // "Vendor>" matches both the opening and the closing tag, so the edit keeps the XML
            // well formed while the schema rejects the renamed element.
            File.WriteAllText(bad, File.ReadAllText(path).Replace("Vendor>", "Seller>"));
            Assert.ThrowsAny<XmlSchemaException>(() => ConfigStore.Validate(bad));
            // Load validates too, so it raises a schema exception; ErrorPathTests shows
            // LoadWithoutValidation failing on the same edit with InvalidOperationException
            // instead.
            Assert.ThrowsAny<XmlSchemaException>(() => ConfigStore.Load(bad));
        }

        [Fact]
        public void ReadsTheMasterLocationFromTheRegistry()
        {
            // Machine writes the MasterStore registry value before any test runs, so this reads
            // MasterFile back.
            Assert.Equal(Machine.MasterFile, ConfigStore.GetMasterLocation());
            ConfigStore store = Sample.Build();
            Assert.Equal(Machine.MasterFile, store.MasterLocation);
            store.Save(ConfigStoreLocation.Master);
            Assert.Equal(Machine.MasterFile, ConfigStore.Load(ConfigStoreLocation.Master).ActualLocation);
            // An empty path given to LoadWithoutValidation resolves to the master file.
            Assert.Equal(Machine.MasterFile, ConfigStore.LoadWithoutValidation("").ActualLocation);
            Machine.SetMaster(null);
            try
            {
                Assert.Throws<InvalidOperationException>(() => ConfigStore.GetMasterLocation());
                // The parameterless constructor needs the master location, so it fails the same
                // way once the value is deleted.
                Assert.Throws<InvalidOperationException>(() => new ConfigStore());
            }
            finally
            {
                // The value is restored in finally, so later tests that call new ConfigStore()
                // keep working even when an assertion above fails.
                Machine.SetMaster(Machine.MasterFile);
            }
        }

        [Fact]
        public void RefusesAnUnsetProcessDefaultLocation()
        {
            string path = Machine.File("default.config");
            // The setter trims surrounding whitespace before it stores the path.
            ConfigStore.ProcessDefaultLocation = " " + path + " ";
            Assert.Equal(path, ConfigStore.ProcessDefaultLocation);
            // A whitespace-only value counts as unset, so both loading and saving through
            // ProcessDefault refuse it with ArgumentException.
            ConfigStore.ProcessDefaultLocation = "  ";
            Assert.Throws<ArgumentException>(() => ConfigStore.Load(ConfigStoreLocation.ProcessDefault));
            Assert.Throws<ArgumentException>(() => new ConfigStore().Save(ConfigStoreLocation.ProcessDefault));
        }

        [Fact]
        public void FindsSessionsBySessionNameAndByLogicalName()
        {
            ConfigStore store = Sample.Build();
            DriverSession dmm = store.DriverSessions["DmmSession"];
            // GetDriverSession accepts either a session name or a logical name.
            Assert.Same(dmm, store.GetDriverSession("DmmSession"));
            Assert.Same(dmm, store.GetDriverSession("MyDmm"));
            Assert.Same(dmm, store.GetSession("MyDmm"));
            Assert.Same(store.Sessions["FgenSession"], store.GetSession("MyFgen"));
            Assert.Same(store.Sessions["FgenSession"], store.GetSession("FgenSession"));
            // A plain Session is not a DriverSession, so the lookup returns null whether it is
            // reached by logical name or by session name.
            Assert.Null(store.GetDriverSession("MyFgen"));
            Assert.Null(store.GetDriverSession("FgenSession"));
            Assert.Null(store.GetSession("Unknown"));
            // A logical name bound to no session also yields null rather than throwing.
            store.Add(new LogicalName("Unbound"));
            Assert.Null(store.GetDriverSession("Unbound"));
        }

        [Fact]
        public void InstallsWhatTheTargetLacksAndLeavesTheRestAlone()
        {
            string source = Machine.File("source.config"), empty = Machine.File("empty.config");
            Sample.Build().Save(source);
            new ConfigStore().Save(empty);
            ConfigStore.InstallConfiguration(source, empty);
            // Installing into an empty store copies everything, so the two files must match
            // exactly.
            Assert.Equal(File.ReadAllText(source), File.ReadAllText(empty));

            // The target already has an asset named Asset, whose descriptor differs from the
            // sample's.
            var target = new ConfigStore(new HardwareAsset("Asset", "GPIB0::1::INSTR"));
            string[] targets = { Machine.File("t1.config"), Machine.File("t2.config"), Machine.MasterFile };
            // The same target is saved to two plain files and to the master file, one for each
            // install overload.
            Array.ForEach(targets, target.Save);
            // These overloads receive a loaded target and must write the result back to its file,
            // because the loop below reloads every target from disk.
            ConfigStore.InstallConfiguration(source, ConfigStore.Load(targets[0]));
            ConfigStore.InstallConfiguration(ConfigStore.Load(source), ConfigStore.Load(targets[1]));
            ConfigStore.InstallConfigurationToMaster(source);
            foreach (string path in targets)
            {
                ConfigStore installed = ConfigStore.Load(path);
                // The target's existing asset keeps its own descriptor instead of taking the
                // source's.
                Assert.Equal("GPIB0::1::INSTR", installed.HardwareAssets["Asset"].IOResourceDescriptor);
                // The installed session is relinked to the target's asset object.
                Assert.Same(installed.HardwareAssets["Asset"], installed.GetDriverSession("MyDmm").HardwareAsset);
                Assert.Equal(3, installed.SoftwareModules.Count);
                // What the target lacked, here the DMM session, arrives with its settings.
                Assert.Equal("Model=X", installed.GetDriverSession("MyDmm").DriverSetup);
            }
        }

        [Fact]
        public void RefusesRemovingWhatIsReferencedAndUnlinksSessionsOfARemovedModule()
        {
            ConfigStore store = Sample.Build();
            DriverSession dmm = store.DriverSessions["DmmSession"];
            // MyDmm refers to DmmSession, so removing it, whether singly or by Clear, throws
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => store.DriverSessions.Remove("DmmSession"));
            Assert.Throws<InvalidOperationException>(() => store.DriverSessions.Clear());
            // MyFgen pins FgenSession in the same way, and DmmSession pins Asset.
            Assert.Throws<InvalidOperationException>(() => store.Sessions.Remove("FgenSession"));
            Assert.Throws<InvalidOperationException>(() => store.HardwareAssets.Remove("Asset"));
            // NetModule lists the DMM API, so the API cannot be removed yet.
            Assert.Throws<InvalidOperationException>(() => store.PublishedApis.Remove(CalvarixPublishedApiName.CalvarixDmm, CalvarixPublishedApiType.CalvarixNet, 1, 0));
            // Modules are not pinned this way: removing one succeeds even though DmmSession uses
            // it.
            Assert.True(store.SoftwareModules.Remove("NetModule"));
            // The session drops its object link but keeps the module's name.
            Assert.Null(dmm.SoftwareModule);
            Assert.Equal("NetModule", dmm.SoftwareModuleName);
            // With NetModule gone, the removal that failed above now succeeds.
            Assert.True(store.PublishedApis.Remove(CalvarixPublishedApiName.CalvarixDmm, CalvarixPublishedApiType.CalvarixNet, 1, 0));
            Assert.True(store.LogicalNames.Remove("MyDmm"));
            // Removing through Sessions also drops the entry from DriverSessions, so the two
            // collections stay in step.
            Assert.True(store.Sessions.Remove("DmmSession"));
            Assert.False(store.DriverSessions.ContainsKey("DmmSession"));
            Assert.True(store.HardwareAssets.Remove("Asset"));

            store = Sample.Build();
            // Once no logical name pins it, Clear on DriverSessions succeeds and also removes the
            // matching entries from Sessions.
            store.LogicalNames.Clear();
            store.DriverSessions.Clear();
            Assert.False(store.Sessions.ContainsKey("DmmSession"));
        }

        [Fact]
        public void SavesALoadedStoreThatLostAModuleOrAnApiFromAModulesList()
        {
            string path = Machine.File("module.config"), again = Machine.File("module-again.config");
            Sample.Build().Save(path);
            // The store is loaded rather than built, so saving starts from the loaded state.
            ConfigStore store = ConfigStore.Load(path);
            Assert.True(store.SoftwareModules.Remove("NetModule"));
            store.Save(again);
            ConfigStore loaded = ConfigStore.Load(again);
            Assert.False(loaded.SoftwareModules.ContainsKey("NetModule"));
            // Removing a module leaves its API in the store's own list, and that holds after a
            // save and reload.
            Assert.True(loaded.PublishedApis.ContainsKey(CalvarixPublishedApiName.CalvarixDmm, CalvarixPublishedApiType.CalvarixNet, 1, 0));

            store = ConfigStore.Load(path);
            // Removing an API from one module's list only unlinks it, and the store still holds
            // the API after the round trip.
            Assert.True(store.SoftwareModules["NetModule"].PublishedAPIs.Remove(CalvarixPublishedApiName.CalvarixDmm, CalvarixPublishedApiType.CalvarixNet, 1, 0));
            store.Save(again);
            loaded = ConfigStore.Load(again);
            Assert.Equal(0, loaded.SoftwareModules["NetModule"].PublishedAPIs.Count);
            Assert.True(loaded.PublishedApis.ContainsKey(CalvarixPublishedApiName.CalvarixDmm, CalvarixPublishedApiType.CalvarixNet, 1, 0));
        }

        [Fact]
        public void ParsesAndFormatsPublishedApiNamesAndTypes()
        {
            // Every enum name must round-trip through its ToString text.
            foreach (CalvarixPublishedApiName name in Enum.GetValues(typeof(CalvarixPublishedApiName)))
            {
                Assert.Equal(name, PublishedApi.ParseName(name.ToString()));
                Assert.True(PublishedApi.TryParseName(name.ToString(), out var parsed) && parsed == name);
            }
            foreach (CalvarixPublishedApiType type in Enum.GetValues(typeof(CalvarixPublishedApiType)))
            {
                // Types round-trip through TypeToString rather than ToString.
                Assert.Equal(type, PublishedApi.ParseType(PublishedApi.TypeToString(type)));
                Assert.True(PublishedApi.TryParseType(PublishedApi.TypeToString(type), out var parsed) && parsed == type);
            }
            // Parsing is case-sensitive, so a lowercase name is refused.
            Assert.Throws<ArgumentException>(() => PublishedApi.ParseName("calvarixdmm"));
            Assert.False(PublishedApi.TryParseName(null, out _));
            // A type text that is not an exact TypeToString form is refused.
            Assert.Throws<ArgumentException>(() => PublishedApi.ParseType("CALVARIX-NET"));
            Assert.False(PublishedApi.TryParseType("", out _));
            // A cast value that has no text form throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => PublishedApi.TypeToString((CalvarixPublishedApiType)7));
        }
    }
}
