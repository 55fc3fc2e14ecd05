using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
    public class PatchChainTests
    {
        private const string OldMedia =
@"<locations>
  <tourSettings><mediaVersion>98</mediaVersion>
    <loadingInfoNotesSettings><loadingInfoNote text='hello'/></loadingInfoNotesSettings>
  </tourSettings>
  <TourGeneratorDefaultValues><POI><DefaultScale>0.5</DefaultScale></POI></TourGeneratorDefaultValues>
  <location id='1' loadLocAfterVideo='True'>
    <hotspot text='to two'><location id='2'/></hotspot>
    <hotspot text='a note'/>
    <hotspot text='music'><sound file='a.mp3'/></hotspot>
    <hotspot text='show'><slideshow folder='s'/></hotspot>
  </location>
  <location id='2' loadLocAfterVideo='false'/>
</locations>";

        // The upgrade steps in the order that lanroLia_XML.createAllPatcherClasses lists them.
        private static List<lanroLia_iXMLPatcher> Patchers()
        {
            return new List<lanroLia_iXMLPatcher>
            {
                new lanroLia_Patch48To98(), new lanroLia_Patch98To125(), new lanroLia_Patch125To127(),
                new lanroLia_Patch127To128(), new lanroLia_Patch129TO130(), new lanroLia_Patch130To131(),
                new lanroLia_Patch131To132(), new lanroLia_Patch132To133(), new lanroLia_Patch133To134(),
                new lanroLia_Patch134To135(), new lanroLia_Patch135To136(), new lanroLia_Patch136To137(),
                new lanroLia_Patch137To138(), new lanroLia_Patch138To139(), new lanroLia_Patch139To140(),
            };
        }

        // The rule of lanroLia_XML.patchTheXMLIfNeeded: the version is read once, every later step runs.
        private static XDocument Upgrade(string xml)
        {
            string file = Path.Combine(Path.GetTempPath(), "media-" + System.Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file, xml);
            var doc = XDocument.Load(file);
            int version = int.Parse(doc.Root.Element("tourSettings").Element("mediaVersion").Value);
            foreach (var p in Patchers())
                if (version < p.newVersionNumber)
                {
                    p.patch(doc);
                    p.updateMediaVersionEntry(doc);
                }
            doc.Save(file);
            return XDocument.Load(file);
        }

        [Fact]
        public void AnOldMediaXmlIsUpgradedToTheNewestVersion()
        {
            var doc = Upgrade(OldMedia);
            var settings = doc.Root.Element("tourSettings");
            Assert.Equal("140", settings.Element("mediaVersion").Value);
            var first = doc.Root.Elements("location").First();
            Assert.Equal("0", (string)first.Attribute("northCorrection"));
            Assert.Equal("0.6", (string)first.Attribute("volume"));
            Assert.Equal("loadLocAfterVideo", (string)first.Attribute("onPanoEnd"));
            Assert.Null(doc.Root.Elements("location").Last().Attribute("onPanoEnd"));
            Assert.Null(first.Attribute("loadLocAfterVideo"));
            var hotspots = first.Elements("hotspot").ToList();
            Assert.Equal("0", (string)hotspots[0].Element("location").Attribute("goalPan"));
            Assert.Equal("a note", (string)hotspots[1].Element("poi").Attribute("headline"));
            Assert.Equal("0.8", (string)hotspots[2].Element("sound").Attribute("volume"));
            Assert.Equal("true", (string)hotspots[3].Element("slideshow").Attribute("closable"));
            Assert.Equal("true", (string)settings.Element("loadingInfoNotesSettings").Element("loadingInfoNote").Attribute("enabled"));
            Assert.Equal("0.175", doc.Root.Element("TourGeneratorDefaultValues").Element("POI").Element("DefaultScale").Value);
            Assert.NotNull(settings.Element("crosshairSize"));
        }

        [Fact]
        public void ACurrentMediaXmlRunsOnlyTheLaterSteps()
        {
            var doc = Upgrade(OldMedia.Replace("<mediaVersion>98</mediaVersion>", "<mediaVersion>139</mediaVersion>"));
            var first = doc.Root.Elements("location").First();
            Assert.Equal("140", doc.Root.Element("tourSettings").Element("mediaVersion").Value);
            Assert.Null(first.Attribute("northCorrection"));
            Assert.NotNull(first.Elements("hotspot").ElementAt(1).Element("poi"));
        }
    }
}
