/*
 * Pins behaviours of saving, loading and installing, each with one small store. Most tests go
 * through Install. It saves an empty store to a file in Machine's folder, loads that file back as
 * the target and installs an in-memory source built from the given children. Each result therefore
 * shows what installation carries into a fresh target.
 */
using System;
using Xunit;

namespace Calvarix.ConfigServer.Tests
{
    /// <summary>
    /// Each test pins a behaviour that once went wrong (the LxiSync name is covered by
    /// ConfigStoreTests.ParsesAndFormatsPublishedApiNamesAndTypes).
    /// </summary>
    [Collection(nameof(Machine))]
    public class RegressionTests
    {
        private static ConfigStore Install(params Entity[] sourceChildren)
        {
            // A new file name on each call keeps tests from reading each other's targets.
            string target = Machine.File(Guid.NewGuid().ToString("N") + ".config");
            new ConfigStore().Save(target);
            // new ConfigStore() needs the master registry value that Machine sets.
            return ConfigStore.InstallConfiguration(new ConfigStore(sourceChildren), ConfigStore.Load(target));
        }

        [Fact]
        public void AnIntegerAbove32BitsLoadsBack()
        {
            string path = Machine.File("long.config");
            // 3000000000 is above int.MaxValue (2147483647), so it cannot fit in 32 bits. The
            // component uses SessionUsage.None because assets require it.
            new ConfigStore(new HardwareAsset("Asset", "x", new CalvarixInteger("Big", 3000000000L, usedInSession: SessionUsage.None))).Save(path);
            Assert.Equal(3000000000L, ((CalvarixInteger)ConfigStore.Load(path).HardwareAssets["Asset"].DataComponents["Big"]).Value);
        }

        [Fact]
        public void AnApiCanBeRemovedFromAModule()
        {
            ConfigStore store = Sample.Build();
            // The string overloads must match an API that was created from strings. The module
            // link goes first because the store refuses to remove an API that a module still
            // lists.
            Assert.True(store.SoftwareModules["CModule"].PublishedAPIs.Remove("CalvarixScope", "CALVARIX-C", 3, 1));
            Assert.True(store.PublishedApis.Remove("CalvarixScope", "CALVARIX-C", 3, 1));
        }

        [Fact]
        public void InstallKeepsTheSessionsCopyOfARequiredComponent()
        {
            var api = new PublishedApi(CalvarixPublishedApiName.CalvarixDmm, CalvarixPublishedApiType.CalvarixNet, 1, 0);
            // The module declares Address as required with 5, and the session's own copy, changed
            // to 7, must keep that value through install.
            var module = new CalvarixNetSoftwareModule("Module", "Dmm.Driver, Dmm", "dmm", api,
                new CalvarixInteger("Address", 5, usedInSession: SessionUsage.Required));
            var session = new Session("Session", module);
            ((CalvarixInteger)session.DataComponents["Address"]).Value = 7;
            ConfigStore installed = Install(api, module, session);
            Assert.Equal(7, ((CalvarixInteger)installed.Sessions["Session"].DataComponents["Address"]).Value);
        }

        [Fact]
        public void InstallRebuildsAVirtualNameWithoutMapTo()
        {
            // The virtual name has an empty MapTo and one range, and the range's starting physical
            // index 2 must be kept.
            ConfigStore installed = Install(new Session("Session", new VirtualName("Out", "", new VirtualRange("Out", 1, 4, 2))));
            Assert.Equal(2, installed.Sessions["Session"].VirtualNames["Out"].VirtualRanges["Out"].StartingPhysicalIndex);
        }

        [Fact]
        public void InstallRebuildsAPhysicalNameWithoutName()
        {
            var api = new PublishedApi(CalvarixPublishedApiName.CalvarixScope, CalvarixPublishedApiType.CalvarixC, 1, 0);
            ConfigStore installed = Install(api, new CalvarixCSoftwareModule("Module", "scope", "", "", api,
                new PhysicalName("", new PhysicalRange("Range", 0, 3))));
            Assert.Equal(3, installed.SoftwareModules["Module"].PhysicalNames[""].PhysicalRanges["Range"].Max);
        }

        [Fact]
        public void InstallCopiesTheDescriptionOfAPlainSession()
        {
            Assert.Equal("plain", Install(new Session("Session") { Description = "plain" }).Sessions["Session"].Description);
        }
    }
}
