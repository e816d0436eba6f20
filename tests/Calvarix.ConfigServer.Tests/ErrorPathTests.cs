/*
 * Drives the store's failure paths. It corrupts a saved sample so that the unvalidated loader must
 * reject it, offers the store entities that point outside it, and builds entities that break their
 * own rules. Each case expects one specific exception type. The reference test also checks that
 * failed adds leave the store's counts as they were.
 */
using System;
using System.IO;
using Xunit;

namespace Calvarix.ConfigServer.Tests
{
    [Collection(nameof(Machine))]
    public class ErrorPathTests
    {
        /// <summary>
        /// Each row edits a saved sample with a plain text replace. Without schema validation, the
        /// loader itself must notice an unknown element name, an unknown component element, a
        /// dangling idref or an unknown usage value.
        /// </summary>
        [Theory]
        [InlineData("Vendor>", "Seller>", typeof(InvalidOperationException))]
        [InlineData("CalvarixBoolean", "CalvarixFlag", typeof(InvalidOperationException))]
        [InlineData("RCName>", "RCNom>", typeof(InvalidOperationException))]
        [InlineData("idref=\"p1\"", "idref=\"p99\"", typeof(InvalidOperationException))]
        [InlineData("<UsedInSession>Optional<", "<UsedInSession>Sometimes<", typeof(ArgumentException))]
        public void LoadingWithoutValidationRefusesWhatItCannotRead(string find, string replace, Type expected)
        {
            string path = Machine.File("unreadable.config");
            Sample.Build().Save(path);
            File.WriteAllText(path, File.ReadAllText(path).Replace(find, replace));
            Assert.Throws(expected, () => ConfigStore.LoadWithoutValidation(path));
        }

        [Fact]
        public void RefusesReferencesToEntitiesOutsideTheStore()
        {
            ConfigStore store = Sample.Build();
            var otherApi = new PublishedApi(CalvarixPublishedApiName.CalvarixDmm, CalvarixPublishedApiType.CalvarixNet, 1, 0);
            // A session may point only at the store's own asset object, so an asset with the same
            // name but another instance is refused just like one the store lacks.
            Assert.Throws<InvalidOperationException>(() => store.Add(new Session("S", new HardwareAsset("Elsewhere", "x"))));
            Assert.Throws<InvalidOperationException>(() => store.Add(new Session("S", new HardwareAsset("Asset", "x"))));
            Assert.Throws<InvalidOperationException>(() => store.Add(new DriverSession("S", new HardwareAsset("Asset", "x"))));
            // The HardwareAsset setter enforces the same rule.
            Assert.Throws<InvalidOperationException>(() => store.Sessions["FgenSession"].HardwareAsset = new HardwareAsset("Asset", "x"));
            Assert.Throws<InvalidOperationException>(() => store.Add(new LogicalName("L", new Session("NotAdded"))));
            // otherApi has the same values as the sample's DMM API but is a separate object, so
            // the module is refused.
            Assert.Throws<InvalidOperationException>(() => store.Add(new CalvarixNetSoftwareModule("M", "A.B, A", "m", otherApi)));
            Assert.Throws<InvalidOperationException>(() => store.HardwareAssets["Asset"].DataComponents.Add(
                new CalvarixApiReference("R", "v", otherApi, usedInSession: SessionUsage.None)));
            // The failed adds left both collections as Sample built them.
            Assert.Equal(2, store.Sessions.Count);
            Assert.Equal(3, store.SoftwareModules.Count);
        }

        [Fact]
        public void RefusesEntitiesThatBreakTheirRules()
        {
            // An asset refuses a data component unless its usage is SessionUsage.None, both at
            // construction and when the usage is changed later.
            Assert.Throws<ArgumentException>(() => new HardwareAsset("A", "x", new CalvarixBoolean("B", true)));
            var asset = new HardwareAsset("A", "x", new CalvarixBoolean("B", true, usedInSession: SessionUsage.None));
            Assert.Throws<ArgumentException>(() => asset.DataComponents["B"].UsedInSession = SessionUsage.Required);
            // The same asset may not be passed twice.
            Assert.Throws<ArgumentException>(() => new Session("S", asset, asset));
            // A physical name with an empty name, or a virtual name with a blank MapTo, needs at
            // least one range, and its last range cannot be removed.
            Assert.Throws<ArgumentException>(() => new PhysicalName(""));
            Assert.Throws<ArgumentException>(() => new VirtualName("V", " "));
            var physicalName = new PhysicalName("", new PhysicalRange("R", 0, 1));
            Assert.Throws<InvalidOperationException>(() => physicalName.PhysicalRanges.Remove("R"));
            var virtualName = new VirtualName("V", "", new VirtualRange("R", 0, 1, 0));
            Assert.Throws<InvalidOperationException>(() => virtualName.VirtualRanges.Remove("R"));
        }
    }
}
