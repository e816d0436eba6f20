using System;
using Calvarix.ConfigServer;

namespace ConfigServerExample
{
    /// <summary>
    /// Builds a store with a driver session and a logical name, saves it to the master location
    /// read from the registry, loads it back with schema validation and prints the driver session
    /// found by the logical name.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            var api = new PublishedApi(CalvarixPublishedApiName.CalvarixDmm, CalvarixPublishedApiType.CalvarixNet, 1, 0);
            var module = new CalvarixNetSoftwareModule("ExampleDmm", "Example.Dmm.Driver, Example.Dmm", "dmm", api);
            var asset = new HardwareAsset("BenchDmm", "TCPIP0::localhost::INSTR");
            var session = new DriverSession("DmmSession", module, asset) { Simulate = true };
            new ConfigStore(api, module, asset, session, new LogicalName("MyDmm", session)).Save(ConfigStoreLocation.Master);

            ConfigStore loaded = ConfigStore.Load(ConfigStoreLocation.Master);
            DriverSession found = loaded.GetDriverSession("MyDmm");
            Console.WriteLine($"Store: {loaded.ActualLocation}");
            Console.WriteLine($"MyDmm -> {found.Name}: module {found.SoftwareModule.Name}, resource {found.HardwareAsset.IOResourceDescriptor}, simulate {found.Simulate}");
        }
    }
}
