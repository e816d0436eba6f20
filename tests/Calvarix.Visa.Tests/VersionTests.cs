using Calvarix.Visa.Internal;

namespace Calvarix.Visa.Tests;

public class VersionTests
{
    [Theory]
    [InlineData("5.6.0.0", true)]
    [InlineData("5.5.9.0", true)]
    [InlineData("5.0", true)]
    [InlineData("5.6.0.1", false)]
    [InlineData("4.9.0.0", false)]
    [InlineData(null, true)]
    public void VendorAssembliesMayNotBeNewerThanThisOne(string? version, bool accepted)
    {
        // A null row passes a null Version instead of parsing, so the missing-version case is
        // tested too.
        Assert.Equal(accepted, VisaAssemblyLocator.VersionIsCloseEnough(version == null ? null : new Version(version)));
    }
}
