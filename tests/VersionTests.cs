using Xunit;

namespace Tests
{
    public class VersionTests
    {
        [Fact]
        public void VersionsParseAndSortNewestFirst()
        {
            var v = new lanroLia_Version(lanroLia_Version.Application_Version);
            Assert.Equal("1.6.0-1780", v.getString());
            Assert.Equal(-1, lanroLia_Version.compareVersion("1.7.0-1800", "1.6.0-1780"));
            Assert.Equal(1, lanroLia_Version.compareVersionBuildNr("1.6.0-1780", "1.6.0-1790"));
            // Equal builds count as equal, whatever the rest says.
            Assert.Equal(0, lanroLia_Version.compareVersion("2.0.0-5", "1.0.0-5"));
        }

        [Fact]
        public void LegacyVersionsReadTheBuildFromTheThirdNumber()
        {
            var legacy = new lanroLia_Version("1.2.3.4");
            Assert.Equal(1, legacy.major);
            Assert.Equal(2, legacy.minor);
            Assert.Equal(3, legacy.build);
            Assert.Equal(4, legacy.revision);
            var none = new lanroLia_Version("not a version");
            Assert.Equal("", none.version);
            Assert.Equal(0, none.build);
        }
    }
}
