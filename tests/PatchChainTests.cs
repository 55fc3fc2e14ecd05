using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The lanroLia_Patch* chain as lanroLia_XML.Awake runs it on a tour's media.xml, from the oldest mediaVersion.</summary>
    [Collection("engine")]
    public class PatchChainTests : IDisposable
    {
        private const string OldMedia =
@"<config>
  <tourSettings><mediaVersion>48</mediaVersion>
    <loadingInfoNotesSettings enabled='true' scale='1' time='3' headDistance='2'><loadingInfoNote text='hello' locID='1_1'/></loadingInfoNotesSettings>
  </tourSettings>
  <TourGeneratorDefaultValues><POI><DefaultScale>0.5</DefaultScale></POI></TourGeneratorDefaultValues>
  <location id='1_1' title='One' backgroundMusic='' loadLocAfterVideo='True'>
    <hotspot text='to two'><location id='1_2'/></hotspot>
    <hotspot text='a note'/>
    <hotspot text='music'><sound file='a.mp3'/></hotspot>
    <hotspot text='show'><slideshow url='s/'/></hotspot>
  </location>
  <location id='1_2' title='Two' backgroundMusic='' loadLocAfterVideo='false'>
    <hotspot text='back'><location id='1_1'/></hotspot>
    <hotspot text='back again'><location id='1_1'/></hotspot>
  </location>
</config>";

        public PatchChainTests()
        {
            TestEngine.Init();
            EngineHost.Reset();
            PlayerPrefs.DeleteAll();
            lanroLia_SceneManager.RefreshDataPath();
            lanroLia_XML.CUSTOMTOURFOLDER = TourMaker.Tour;
            lanroLia_XML.SOFTRESTARTTRIGGER = false;
        }

        public void Dispose()
        {
            EngineHost.Reset();
            lanroLia_XML.debugOutput = false;
        }

        /// <summary>Lets the tour loader (lanroLia_XML.Awake) read, upgrade and save the tour's media.xml, and reads what it wrote.</summary>
        private static XDocument Upgrade(string media)
        {
            string tour = TourMaker.Make(TestEngine.Root, media: media);
            new GameObject("xml_manager").AddComponent<lanroLia_XML>();
            Assert.Empty(EngineHost.exceptions);
            return XDocument.Load(Path.Combine(tour, "media.xml"));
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
            Assert.All(doc.Root.Elements("location").Last().Descendants("location"), link => Assert.Equal("0", (string)link.Attribute("goalTilt")));
            Assert.Equal("a note", (string)hotspots[1].Element("poi").Attribute("headline"));
            Assert.Equal("0.8", (string)hotspots[2].Element("sound").Attribute("volume"));
            Assert.Equal("true", (string)hotspots[3].Element("slideshow").Attribute("closable"));
            Assert.Equal(new[] { "1", "2", "3", "4" }, hotspots.Select(h => (string)h.Attribute("spotID")));
            Assert.Equal("true", (string)settings.Element("loadingInfoNotesSettings").Element("loadingInfoNote").Attribute("enabled"));
            Assert.Equal("0.175", doc.Root.Element("TourGeneratorDefaultValues").Element("POI").Element("DefaultScale").Value);
            Assert.Single(doc.Root.Element("TourGeneratorDefaultValues").Elements("POITwoRows"));
            Assert.NotNull(settings.Element("crosshairSize"));
        }

        [Fact]
        public void ACurrentMediaXmlRunsOnlyTheLaterSteps()
        {
            var doc = Upgrade(OldMedia.Replace("<mediaVersion>48</mediaVersion>", "<mediaVersion>139</mediaVersion>").Replace("locID='1_1'", "locID='1_1' enabled='true'"));
            var first = doc.Root.Elements("location").First();
            Assert.Equal("140", doc.Root.Element("tourSettings").Element("mediaVersion").Value);
            Assert.Null(first.Attribute("northCorrection"));
            Assert.NotNull(first.Elements("hotspot").ElementAt(1).Element("poi"));
        }
    }
}
