using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>The K key exports the loaded tour to KRPano; which files a location type yields; how the labels are sized.</summary>
    [Collection("engine")]
    public class KRPanoExportTests : IDisposable
    {
        private readonly Host host = new Host();
        private readonly string data = Path.Combine(TestEngine.Root, "VR-Suite");
        private readonly string tour = Path.Combine(TestEngine.Root, "VR-Suite", TourMaker.Tour);
        private readonly string workingFolder = Environment.CurrentDirectory;
        private readonly List<string> errors = new List<string>();

        public KRPanoExportTests()
        {
            TestEngine.Init();
            EngineHost.Reset();
            PlayerPrefs.DeleteAll();
            lanroLia_SceneManager.RefreshDataPath();
            if (Directory.Exists(data)) Directory.Delete(data, true);
            Application.logMessageReceived += Log;
            // The player runs in its root, as the engine starts a built player: ./tools/ is there.
            ShipTools(TestEngine.Root);
            Environment.CurrentDirectory = TestEngine.Root;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = workingFolder;
            Application.logMessageReceived -= Log;
            EngineHost.Reset();
            lanroLia_XML.debugOutput = false;
            lanroLia_XML.tourFolder = string.Empty;
            // settings.xml's values stay in statics: back to the class's own.
            lanroLia_XML.useHttpServices = true;
            lanroLia_XML.lanMode = false;
        }

        private void Log(string message, string stackTrace, LogType type)
        {
            if (type == LogType.Error) errors.Add(message);
        }

        [Fact]
        public void TheKKeyExportsTheLoadedTour()
        {
            MakeTour();
            host.Boot();
            Assert.True(TestEngine.RunUntil(host, () => SceneManager.GetActiveScene().name == "MainMenu" &&
                UnityEngine.Object.FindObjectOfType<lanroLia_SceneManager>()?.getCurrentLocationId() == "1_1", 2000), "the tour is shown");
            // (The scene's own faults while showing the tour are the tour's, not the export's.)
            EngineHost.exceptions.Clear();
            host.Enqueue("key K");
            string krpano = Path.Combine(tour, "KRPano");
            Assert.True(TestEngine.RunUntil(host, () => File.Exists(Path.Combine(krpano, "tourdata.xml")), 5), "the export ran");
            Assert.Empty(EngineHost.exceptions);

            // tour.xml: a scene for every location, a hotspot for every hotspot of media.xml.
            var root = XDocument.Load(Path.Combine(krpano, "tour.xml")).Root;
            Assert.Equal("krpano", root.Name.LocalName);
            Assert.Equal(5, root.Elements("style").Count());
            Assert.NotNull(root.Element("action"));
            var media = XDocument.Load(Path.Combine(tour, "media.xml")).Root;
            var scenes = root.Elements("scene").ToDictionary(s => s.Attribute("name").Value.Substring(6));
            Assert.Equal(media.Elements("location").Select(l => l.Attribute("id").Value), scenes.Keys);
            foreach (var location in media.Elements("location"))
            {
                var spots = scenes[location.Attribute("id").Value].Elements("hotspot").Where(h => !h.Attribute("style").Value.StartsWith("sl_"));
                Assert.Equal(location.Elements("hotspot").Count(), spots.Count());
            }
            Assert.Equal(new[] { "to1_2", "scene_1_1_poi_0", "sl_1_1gallery" }, scenes["1_1"].Elements("hotspot").Take(3).Select(h => h.Attribute("name").Value));
            Assert.Equal("icons/slogan_1_1.png", scenes["1_1"].Attribute("sloganurl").Value);
            Assert.Equal("2", scenes["1_1"].Elements("hotspot").ElementAt(2).Attribute("sls").Value);
            Assert.Equal("cat_1|scene_1_3", scenes["1_2"].Element("hotspot").Attribute("lxs").Value);

            // tourdata.xml: the categories with their scenes, the tour settings' modules last.
            var structure = XDocument.Load(Path.Combine(krpano, "tourdata.xml")).Root;
            Assert.Equal(new[] { "Hall", "All Tour" }, structure.Element("structure").Elements("cat").Select(c => c.Attribute("en").Value));
            Assert.Equal("global_modules", structure.Elements().Last().Name.LocalName);

            // The cube, the stereo cube's left eye and the converted equirect all become cube tiles.
            foreach (string id in new[] { "1_1", "1_2", "1_3" })
            {
                string tiles = Path.Combine(krpano, "panos", id + ".tiles");
                foreach (char side in "rblfud")
                {
                    Assert.Equal(2048, Width(Path.Combine(tiles, "pano_" + side + ".jpg")));
                    Assert.Equal(768, Width(Path.Combine(tiles, "mobile", "pano_" + side + ".jpg")));
                }
                Assert.True(File.Exists(Path.Combine(tiles, "thumb.jpg")) && File.Exists(Path.Combine(tiles, "en.png")));
                using (var preview = new Bitmap(Path.Combine(tiles, "preview.jpg"))) Assert.Equal(new Size(256, 1536), preview.Size);
            }
            // Labels, POIs, categories and the slogan.
            foreach (string icon in new[] { "icons/scene_t_1_2.png", "icons/scene1_3.png", "icons/scene1_1.png", "icons/scene_1_1_poi_0.png",
                "icons/scene_1_3_poi_0.png", "icons/scene_gallery_1_1.png", "icons/slogan_1_1.png", "panos/cat_0_en.png", "panos/cat_1_en.png" })
                Assert.True(File.Exists(Path.Combine(krpano, icon)), icon);

            // The slideshow: the picture is written, the video's encoder can't start here; the export goes on without its files.
            Assert.True(File.Exists(Path.Combine(krpano, "1_1/gallery/a.jpg")));
            Assert.Contains(errors, e => e.StartsWith("ffmpeg could not be started") && e.Contains("clip.mp4"));
            Assert.False(File.Exists(Path.Combine(krpano, "1_1/gallery/clip.mp4")));
            Assert.Equal("sl_video", scenes["1_1"].Elements("hotspot").Last().Attribute("style").Value);
        }

        /// <summary>Six faces named 1 to 6 make a cube; any other image count is one equirect; six other images a sphere; a video whose frame can't be had is left out.</summary>
        [Fact]
        public void EachLocationTypeYieldsItsFiles()
        {
            Directory.CreateDirectory(tour);
            Faces(Path.Combine(tour, "1_1"), i => i + ".jpg");
            Faces(Path.Combine(tour, "1_2"), i => "shot" + i + ".png");
            Directory.CreateDirectory(Path.Combine(tour, "1_3"));
            File.Copy(Path.Combine(TourMaker.DataFolder, "red.mp4"), Path.Combine(tour, "1_3/pano.mp4"));
            WriteMedia(Location("1_1", "Cube", "", Link("1_2", null, false)), Location("1_2", "Sphere", "", ""), Location("1_3", "Video", "", ""));
            var root = Export();
            // A link without text points at the default icon, which the export writes.
            Assert.True(File.Exists(Path.Combine(tour, "KRPano/icons/defaultHotspot.png")));

            string panos = Path.Combine(tour, "KRPano/panos");
            Assert.Equal(new[] { "mobile", "en.png", "pano_b.jpg", "pano_d.jpg", "pano_f.jpg", "pano_l.jpg", "pano_r.jpg", "pano_u.jpg", "preview.jpg", "thumb.jpg" }, Listing(Path.Combine(panos, "1_1.tiles")));
            Assert.Equal(new[] { "panos/1_1.tiles/pano_%s.jpg", "panos/1_1.tiles/mobile/pano_%s.jpg" }, Scene(root, "1_1").Element("image").Elements("cube").Select(c => c.Attribute("url").Value));
            // Six images not named as faces: the first one is copied and shown as a sphere, its 512×256 resize the preview.
            Assert.Equal(new[] { "mobile", "preview.jpg", "shot1.png" }, Listing(Path.Combine(panos, "1_2.tiles")));
            Assert.Equal("panos/1_2.tiles/shot1.png", Scene(root, "1_2").Element("image").Element("sphere").Attribute("url").Value);
            Assert.Equal(512, Width(Path.Combine(panos, "1_2.tiles/preview.jpg")));
            // The video's first frame comes from the encoder, which can't start here.
            Assert.Null(Scene(root, "1_3"));
            Assert.Contains(errors, e => e.StartsWith("no frame of") && e.EndsWith("location 1_3 is left out"));
        }

        /// <summary>
        /// A label's text box (30 pt down) is at most half the 300×300 icon, centred at three quarters of its height; a POI is
        /// 300×75, its second row left out when empty; a slogan is 600 wide and as tall as its wrapped 40 pt text.
        /// </summary>
        [Fact]
        public void LabelsAreSizedToTheirText()
        {
            string longText = string.Join(" ", Enumerable.Repeat("a very long label text", 12));
            Directory.CreateDirectory(tour);
            Faces(Path.Combine(tour, "1_1"), i => i + ".jpg");
            Faces(Path.Combine(tour, "1_2"), i => i + ".jpg");
            WriteMedia(
                Location("1_1", "Short", "", Link("1_2", "Hall", false) + Poi("Headline", "Subheadline") + Poi("Headline", "") + Poi(longText, longText)),
                Location("1_2", "Long", "", Link("1_1", longText, false)),
                Slogans(("1_1", "Welcome"), ("1_2", longText)));
            Export();
            string icons = Path.Combine(tour, "KRPano/icons");

            // The long text's box spans the width: column 20 shows its whole height. The short one's shows below the picture.
            var (top, bottom) = Rows(Path.Combine(icons, "scene1_1.png"), 20);
            Assert.InRange(bottom - top + 1, 120, 150);
            Assert.InRange((top + bottom) / 2, 222, 228);
            var (_, shortBottom) = Rows(Path.Combine(icons, "scene1_2.png"), 150);
            Assert.InRange(shortBottom, 226, bottom - 20);

            foreach (string poi in new[] { "scene_1_1_poi_0.png", "scene_1_1_poi_1.png", "scene_1_1_poi_2.png" })
                using (var icon = new Bitmap(Path.Combine(icons, poi)))
                {
                    Assert.Equal(new Size(300, 75), icon.Size);
                    Assert.Equal(0, icon.GetPixel(5, 40).A);
                }
            var twoRows = Rows(Path.Combine(icons, "scene_1_1_poi_0.png"), 20);
            var oneRow = Rows(Path.Combine(icons, "scene_1_1_poi_1.png"), 20);
            Assert.Equal(10, twoRows.top);
            Assert.True(oneRow.bottom < twoRows.bottom - 10);
            Assert.True(Rows(Path.Combine(icons, "scene_1_1_poi_2.png"), 20).bottom <= 74);

            using (var shortSlogan = new Bitmap(Path.Combine(icons, "slogan_1_1.png")))
            using (var longSlogan = new Bitmap(Path.Combine(icons, "slogan_1_2.png")))
            {
                Assert.Equal(600, shortSlogan.Width);
                Assert.Equal(600, longSlogan.Width);
                Assert.True(longSlogan.Height > 3 * shortSlogan.Height);
                Assert.Equal(0, shortSlogan.GetPixel(5, shortSlogan.Height / 2).A);
            }
        }

        /// <summary>Runs the exporter on the tour folder, as the K key does, and returns tour.xml.</summary>
        private XElement Export()
        {
            lanroLia_XML.debugOutput = true;
            lanroLia_XML.tourFolder = TourMaker.Tour;
            var exporter = new GameObject("KRPanoExporter").AddComponent<lanroLia_KRPanoExporterXML>();
            exporter.exportMediaToKRPano();
            return XDocument.Load(Path.Combine(tour, "KRPano/tour.xml")).Root;
        }

        private static XElement Scene(XElement root, string id)
        {
            return root.Elements("scene").FirstOrDefault(s => s.Attribute("name").Value == "scene_" + id);
        }

        private static string[] Listing(string folder)
        {
            return Directory.GetFileSystemEntries(folder).Select(Path.GetFileName).OrderBy(n => n.Contains(".")).ThenBy(n => n, StringComparer.Ordinal).ToArray();
        }

        private static int Width(string image)
        {
            using (var bitmap = new Bitmap(image)) return bitmap.Width;
        }

        /// <summary>The first and last row of a column whose pixels aren't transparent.</summary>
        private static (int top, int bottom) Rows(string image, int x)
        {
            using (var bitmap = new Bitmap(image))
            {
                var rows = Enumerable.Range(0, bitmap.Height).Where(y => bitmap.GetPixel(x, y).A != 0).ToList();
                return rows.Count == 0 ? (-1, -1) : (rows.First(), rows.Last());
            }
        }

        // ---- the made tour ----

        /// <summary>The export's tools as they ship (tools/krpano_export/), and an ffmpeg.exe: the Windows encoder, of which only the presence is checked before the export.</summary>
        private static void ShipTools(string root)
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "tools/krpano_export/KRPanoSettings.xml"))) dir = dir.Parent;
            string from = Path.Combine(dir.FullName, "tools/krpano_export"), to = Path.Combine(root, "tools/krpano_export");
            Directory.CreateDirectory(Path.Combine(to, "icons"));
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
                File.Copy(file, Path.Combine(to, file.Substring(from.Length + 1)), true);
            File.WriteAllText(Path.Combine(to, "ffmpeg.exe"), "");
        }

        /// <summary>
        /// settings.xml starting the tour data_demo: a cube (1_1, with a POI, a slideshow of a picture and a video, a slogan), a stereo
        /// cube (1_2, the right eye in 1_2S) and an equirect (1_3, with a one-line POI); two categories, linked in a ring; a logo.
        /// </summary>
        private void MakeTour()
        {
            TourMaker.Make(TestEngine.Root, "OnDemand", media: null, withLocations: false);

            Faces(Path.Combine(tour, "1_1"), i => i + ".jpg");
            Faces(Path.Combine(tour, "1_2"), i => i + ".jpg");
            Faces(Path.Combine(tour, "1_2S"), i => i + ".jpg");
            Directory.CreateDirectory(Path.Combine(tour, "1_3"));
            using (var equirect = Fill(256, 128, System.Drawing.Color.SeaGreen)) equirect.Save(Path.Combine(tour, "1_3/yard.jpg"), ImageFormat.Jpeg);
            Directory.CreateDirectory(Path.Combine(tour, "1_1/gallery"));
            using (var picture = Fill(320, 240, System.Drawing.Color.Orange)) picture.Save(Path.Combine(tour, "1_1/gallery/a.jpg"), ImageFormat.Jpeg);
            File.Copy(Path.Combine(TourMaker.DataFolder, "red.mp4"), Path.Combine(tour, "1_1/gallery/clip.mp4"));
            using (var logo = Fill(64, 64, System.Drawing.Color.Navy)) logo.Save(Path.Combine(tour, "logo.png"), ImageFormat.Png);

            WriteMedia(
                Location("1_1", "Hall", "Hall", Link("1_2", "Stairs", true) + Poi("Reception", "Ground floor") +
                    "<hotspot text=\"Gallery\" pan=\"90\" tilt=\"0\" icon=\"slideshow\" scaleH=\"1.2\" distanceH=\"10\" color=\"\" visibility=\"visible\" iconType=\"auto\" hideText=\"false\"><slideshow url=\"1_1/gallery/\" distance=\"10\" /></hotspot>"),
                Location("1_2", "Stairs", "Hall", Link("1_3", "Yard", false)),
                Location("1_3", "Yard", "", Link("1_1", "Hall", false) + "<hotspot text=\"Fountain\" pan=\"-30\" tilt=\"5\" scaleH=\"0.175\" distanceH=\"6\" />"),
                Slogans(("1_1", "Welcome_to_the_hall")));
        }

        private void WriteMedia(params string[] parts)
        {
            string settings = parts.FirstOrDefault(p => p.StartsWith("<loading")) ?? "";
            var media = XElement.Parse("<config><tourSettings><startPanoramaId>1_1</startPanoramaId><mediaVersion>140</mediaVersion>" +
                settings + "</tourSettings><icons /><id2list />" + string.Concat(parts.Where(p => p != settings)) + "</config>");
            int spot = 0;
            foreach (var hotspot in media.Descendants("hotspot")) hotspot.SetAttributeValue("spotID", ++spot);
            media.Save(Path.Combine(tour, "media.xml"));
        }

        private static string Location(string id, string title, string category, string hotspots)
        {
            return $"<location id=\"{id}\" title=\"{title}\" category=\"{category}\" pan=\"10\" tilt=\"0\" backgroundMusic=\"\" northCorrection=\"0\" volume=\"0.6\">{hotspots}</location>";
        }

        private static string Link(string to, string text, bool tourHotspot)
        {
            return $"<hotspot {(text == null ? "" : $"text=\"{text}\" ")}scaleH=\"0.3\" distanceH=\"6\" pan=\"0\" tilt=\"-15\" tourHotspot=\"{(tourHotspot ? "true" : "false")}\" color=\"\" icon=\"\" " +
                $"visibility=\"visible\" iconType=\"auto\" hideText=\"false\"><location id=\"{to}\" goalPan=\"0\" goalTilt=\"0\" /></hotspot>";
        }

        private static string Poi(string headline, string subheadline)
        {
            return $"<hotspot pan=\"45\" tilt=\"10\" text=\"\" icon=\"poi\" scaleH=\"0.3\" distanceH=\"6\"><poi headline=\"{headline}\" subheadline=\"{subheadline}\" /></hotspot>";
        }

        private static string Slogans(params (string loc, string text)[] notes)
        {
            return "<loadingInfoNotesSettings enabled=\"true\" scale=\"1\" time=\"3\" headDistance=\"5\" showAlways=\"false\">" +
                string.Concat(notes.Select(n => $"<loadingInfoNote locID=\"{n.loc}\" text=\"{n.text}\" enabled=\"true\" />")) + "</loadingInfoNotesSettings>";
        }

        private static void Faces(string folder, Func<int, string> name)
        {
            Directory.CreateDirectory(folder);
            var colors = new[] { System.Drawing.Color.Red, System.Drawing.Color.Green, System.Drawing.Color.Blue, System.Drawing.Color.Yellow, System.Drawing.Color.White, System.Drawing.Color.Gray };
            for (int i = 1; i <= 6; i++)
                using (var face = Fill(64, 64, colors[i - 1])) face.Save(Path.Combine(folder, name(i)), name(i).EndsWith(".png") ? ImageFormat.Png : ImageFormat.Jpeg);
        }

        private static Bitmap Fill(int width, int height, System.Drawing.Color color)
        {
            var bitmap = new Bitmap(width, height);
            using (var g = System.Drawing.Graphics.FromImage(bitmap)) g.Clear(color);
            return bitmap;
        }
    }
}
