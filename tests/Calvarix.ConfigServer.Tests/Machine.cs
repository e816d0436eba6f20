using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace Calvarix.ConfigServer.Tests
{
    /// <summary>
    /// Does once what an installer does: moves Mono's registry into a temporary folder and writes
    /// the master store location there. The tests share one collection because the registry value
    /// and the process default location are process-wide.
    /// </summary>
    public sealed class Machine : IDisposable
    {
        public static readonly string Dir = Path.Combine(Path.GetTempPath(), "calvarix-tests-" + Guid.NewGuid().ToString("N"));

        public static readonly string MasterFile = Path.Combine(Dir, "master.config");

        public Machine()
        {
            Directory.CreateDirectory(Dir);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Dir, "registry"));
            SetMaster(MasterFile);
        }

        /// <summary>Writes the registry value, or deletes it for null.</summary>
        public static void SetMaster(string location)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\CALVARIX\ConfigurationServer"))
            {
                if (location == null)
                {
                    key.DeleteValue("MasterStore", false);
                }
                else
                {
                    key.SetValue("MasterStore", location);
                }
            }
        }

        public static string File(string name) => Path.Combine(Dir, name);

        public void Dispose() => Directory.Delete(Dir, true);
    }

    [CollectionDefinition(nameof(Machine))]
    public sealed class MachineCollection : ICollectionFixture<Machine>
    {
    }
}
