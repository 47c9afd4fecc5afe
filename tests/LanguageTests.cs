/*
 * Checks that the Language resource is embedded in the program's assembly under its full name, and
 * that its invariant-culture HeaderDuration label reads Duration.
 */
using System.Globalization;
using System.Resources;
using Xunit;

namespace PriviTro.Tests
{
    public class LanguageTests
    {
        // The web pages read their labels from the PriviTro.EmbeddedResources.Language resource.
        [Fact]
        public void TheStringResourceIsEmbeddedUnderItsName()
        {
            var resources = new ResourceManager("PriviTro.EmbeddedResources.Language", typeof(PriviTro.Program).Assembly);
            Assert.Equal("Duration", resources.GetString("HeaderDuration", CultureInfo.InvariantCulture));
        }
    }
}
