/*
 * Builds the one sample store that the server tests share, in dependency order. The three APIs go
 * to the constructor first, then the modules and the asset are added. The sessions and logical
 * names that refer to them come last, because the store refuses references to entities it does not
 * already hold.
 */
namespace Calvarix.ConfigServer.Tests
{
    /// <summary>
    /// A store holding every kind of entity, built through the published constructors.
    /// </summary>
    internal static class Sample
    {
        internal static ConfigStore Build()
        {
            var net = new PublishedApi(CalvarixPublishedApiName.CalvarixDmm, CalvarixPublishedApiType.CalvarixNet, 1, 0);
            var com = new PublishedApi(CalvarixPublishedApiName.CalvarixFgen, CalvarixPublishedApiType.CalvarixCom, 2, 0);
            // The third API is made from text forms, so the string constructor is used as well.
            var c = new PublishedApi("CalvarixScope", "CALVARIX-C", 3, 1);
            var store = new ConfigStore(net, com, c);
            var netModule = new CalvarixNetSoftwareModule("NetModule", "Dmm.Driver, Dmm", "dmm", net,
                new PhysicalName("CH1", new PhysicalName("", new PhysicalRange("Range", 0, 3))) { RCName = "Channel" },
                new CalvarixStructure("Settings", new CalvarixInteger("Count", 5, "n"), new CalvarixApiReference("Api", "x", net)));
            store.Add(netModule,
                new CalvarixComSoftwareModule("ComModule", "fgen", "Fgen.Driver", com),
                new CalvarixCSoftwareModule("CModule", "scope", "/lib/scope32.so", "/lib/scope64.so", c),
                new HardwareAsset("Asset", "TCPIP0::localhost::INSTR", new CalvarixString("Serial", "42", usedInSession: SessionUsage.None)));
            // The asset is fetched from the store, so the session holds the store's own instance
            // rather than a new one with the same name.
            var driverSession = new DriverSession("DmmSession", netModule, store.HardwareAssets["Asset"], new VirtualName("Input", "CH1"),
                new CalvarixReal("Aperture", 0.5, "s"), new CalvarixBoolean("Auto", true)) { Simulate = true, DriverSetup = "Model=X" };
            var session = new Session("FgenSession", store.SoftwareModules["ComModule"],
                new VirtualName("Out", "", new VirtualRange("Out", 1, 4, 0))) { Description = "plain" };
            // The logical names come after the sessions they name.
            store.Add(driverSession, session, new LogicalName("MyDmm", driverSession), new LogicalName("MyFgen", session));
            return store;
        }
    }
}
