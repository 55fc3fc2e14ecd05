using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Tests
{
    /// <summary>
    /// Makes a player folder for a run: settings.xml and the tour folder data_demo with two cube
    /// locations (1_1, 1_2), a stereo cube (1_3 with 1_3S), an equirect image (1_4) and a video
    /// (1_5), all in small generated files, a screensaver video, a custom hotspot icon, and 1_6 that shows 1_1's panorama and lets the viewer walk without gravity, and a media.xml of an old mediaVersion with a link, a
    /// POI, an advanced POI, a rotatable 3D object and a 3D effect; on request, a realtime-3D location's
    /// asset bundles (see Bundles).
    /// </summary>
    public static class TourMaker
    {
        public const string Tour = "data_demo";

        public static string Settings(string loadingMode, string runtimeIDType, string automaticStart = "disabled", bool lanMode = true, int oculusMode = 0) =>
$@"<?xml version=""1.0"" encoding=""utf-8""?>
<Settings>
  <Parameters>
    <LanMode>{(lanMode ? "true" : "false")}</LanMode><OculusMode>{oculusMode}</OculusMode><CardboardMode>0</CardboardMode>
    <LoadingMode>{loadingMode}</LoadingMode>
    <DebugOutput>true</DebugOutput><PresentationNotes>false</PresentationNotes><QualitySetting>3</QualitySetting>
    <CrosshairColliderSize>0.5</CrosshairColliderSize><CrosshairFadeDistance>2</CrosshairFadeDistance><CrosshairFadeSpeed>2</CrosshairFadeSpeed>
    <VRTapSensitivity>1</VRTapSensitivity><UseASW>false</UseASW><ShowFPS>false</ShowFPS><useHttpServices>false</useHttpServices>
    <DoubleClickOpensMenu>false</DoubleClickOpensMenu><GestureOffset>16</GestureOffset>
    <mouseLookSmoothingSpeed>8</mouseLookSmoothingSpeed><mouseLookSpeed>3</mouseLookSpeed><ServerKey>demo</ServerKey>
    <SingleMirrorMode>false</SingleMirrorMode><LockedButtonPanoMenu>0</LockedButtonPanoMenu><AutomaticStart>{automaticStart}</AutomaticStart>
    <SpectatorMode>false</SpectatorMode><Webcams>false</Webcams><PersistentTourChange>false</PersistentTourChange>
    <ShowBackToMenuButton>true</ShowBackToMenuButton><ShowTourButton>true</ShowTourButton><TourDeleteButton>true</TourDeleteButton>
    <AllowEscButton>true</AllowEscButton><ActivateEditorMode>doubleClick</ActivateEditorMode>
    <runtimeIDType>{runtimeIDType}</runtimeIDType>
    <automaticStartTour>demo</automaticStartTour>
  </Parameters>
  <DefaultValues>
    <DefaultTourFolder>{Tour}</DefaultTourFolder><DefaultConferenceName>conference</DefaultConferenceName>
    <DefaultConferenceIp>127.0.0.1</DefaultConferenceIp><DefaultUsername>viewer</DefaultUsername><DefaultPassword></DefaultPassword>
    <DefaultLaserpointer>false</DefaultLaserpointer><DefaultMultiUserSync>false</DefaultMultiUserSync>
  </DefaultValues>
  <MasterServer><useCustomMasterServer>false</useCustomMasterServer><ip>127.0.0.1</ip><port>23466</port><facilitatorPort>50005</facilitatorPort></MasterServer>
</Settings>";

        /// <summary>A media.xml of mediaVersion 48, the oldest that the patch chain starts from.</summary>
        public const string OldMedia =
@"<config>
  <tourSettings><startPanoramaId>1_1</startPanoramaId><mediaVersion>48</mediaVersion>
    <automaticPanoChange enabled='false' panoTime='1.4' />
    <customUI><customColors active='false' /><customTextures active='true' /></customUI>
  </tourSettings>
  <TourGeneratorDefaultValues><POI><DefaultScale>0.5</DefaultScale><DefaultDistance>6</DefaultDistance></POI></TourGeneratorDefaultValues>
  <location id='1_1' title='Hall' category='Ground' pan='30' tilt='0' northCorrection='90' backgroundMusic='' dateUpId='1_3' dateDownId='1_2' loadLocAfterVideo='false'>
    <hotspot text='to the yard' pan='0' tilt='-10' distanceH='6' scaleH='0.3'><location id='1_2' /></hotspot>
    <hotspot text='note' pan='40' tilt='0'><poi headline='' subheadline='' /></hotspot>
    <hotspot text='board' pan='80' tilt='0'><poi headline='Board' subheadline='of the hall' /></hotspot>
    <hotspot text='vase' pan='120' tilt='0'><rotatable3DObject distance='8' lookRadius='20' tiltRadius='20' rotationSpeed='1' closeRadius='5' modelIndex='0' /></hotspot>
    <hotspot pan='0' tilt='0'><effect3D type3D='snow' emission='10' /></hotspot>
  </location>
  <location id='1_2' title='Yard' category='Ground' pan='0' tilt='0' backgroundMusic='' dateUpId='' dateDownId=''>
    <hotspot text='back' pan='180' tilt='-10'><location id='1_1' /></hotspot>
  </location>
  <location id='1_3' title='Stairs' category='Upper' pan='0' tilt='0' backgroundMusic='' dateUpId='' dateDownId='' />
  <location id='1_4' title='Roof' category='Upper' pan='0' tilt='0' backgroundMusic='' dateUpId='' dateDownId='' />
  <location id='1_5' title='Film' category='Upper' pan='0' tilt='0' backgroundMusic='' dateUpId='' dateDownId='' />
  <location id='1_6' title='Annex' category='Upper' pan='0' tilt='0' backgroundMusic='' dateUpId='' dateDownId=''>
    <movement allow='true' gravity='false' /><usePanoramaFromLocation>1_1</usePanoramaFromLocation><defaultPosition x='0' y='0' z='0' />
  </location>
</config>";

        /// <summary>
        /// Writes the player folder below root (root/VR-Suite) and returns the tour folder. settings: the
        /// settings.xml text (default: Settings of the loading mode and id type); online: no
        /// connectionCheck.ignore, so the start checks the connection with the tour server stand-in.
        /// </summary>
        public static string Make(string root, string loadingMode = "Preload", string runtimeIDType = "allOver", string media = OldMedia, bool withLocations = true,
            string realtime3D = null, string settings = null, bool online = false)
        {
            string data = Path.Combine(root, "VR-Suite");
            if (Directory.Exists(data)) Directory.Delete(data, true);
            string tour = Path.Combine(data, Tour);
            Directory.CreateDirectory(tour);
            File.WriteAllText(Path.Combine(data, "settings.xml"), settings ?? Settings(loadingMode, runtimeIDType));
            if (!online) File.WriteAllText(Path.Combine(data, "connectionCheck.ignore"), "");
            if (media != null) File.WriteAllText(Path.Combine(tour, "media.xml"), media);
            if (!withLocations) return tour;
            Cube(Path.Combine(tour, "1_1"), Color.Red);
            Cube(Path.Combine(tour, "1_2"), Color.Green);
            Cube(Path.Combine(tour, "1_3"), Color.Blue);
            Cube(Path.Combine(tour, "1_3S"), Color.Navy);
            Cube(Path.Combine(tour, "1_6"), Color.Orange);
            Image(Path.Combine(tour, "1_4", "roof.jpg"), Color.Gray, 32, 16);
            Directory.CreateDirectory(Path.Combine(tour, "1_5"));
            File.Copy(Path.Combine(DataFolder, "red.mp4"), Path.Combine(tour, "1_5", "film.mp4"));
            Directory.CreateDirectory(Path.Combine(tour, "screensaver"));
            File.Copy(Path.Combine(DataFolder, "red.mp4"), Path.Combine(tour, "screensaver", "saver.mp4"));
            Image(Path.Combine(tour, "splash.png"), Color.White, 8, 8, ImageFormat.Png);
            Image(Path.Combine(tour, "logo.png"), Color.Yellow, 8, 8, ImageFormat.Png);
            Image(Path.Combine(tour, "groundLogo.png"), Color.Yellow, 16, 8, ImageFormat.Png);
            Image(Path.Combine(tour, "textures", "HotSpot.png"), Color.Cyan, 12, 12, ImageFormat.Png);
            if (realtime3D != null) Bundles(Path.Combine(tour, realtime3D), "Harbor");
            return tour;
        }

        /// <summary>
        /// A realtime-3D location's folder: HarborAssetBundle/PLATFORM/ with the manifest bundle (named
        /// after the platform), the scene's bundle and its props bundle, each with its .manifest, in the
        /// engine stand-in's plain bundle format.
        /// </summary>
        public static void Bundles(string folder, string scene)
        {
            string platform = AssetBundles.Utility.GetPlatformName();
            string dir = Path.Combine(folder, scene + "AssetBundle", platform);
            Directory.CreateDirectory(dir);
            void Bundle(string name, string entry)
            {
                File.WriteAllText(Path.Combine(dir, name), "AssetBundle\n" + entry + "\n");
                File.WriteAllText(Path.Combine(dir, name + ".manifest"), "ManifestFileVersion: 0\n");
            }
            Bundle(platform, "asset AssetBundleManifest");
            Bundle(scene, "scene " + scene);
            Bundle(scene + "props", "asset Crane");
        }

        /// <summary>Two loose images in the tour's Input folder, which the start makes locations 1_1 and 1_2.</summary>
        public static void LooseImages(string tour)
        {
            Image(Path.Combine(tour, "Input", "hall_red.jpg"), Color.Red, 64, 32);
            Image(Path.Combine(tour, "Input", "yard_green.jpg"), Color.Green, 64, 32);
        }

        public static string DataFolder
        {
            get
            {
                var dir = new DirectoryInfo(System.AppDomain.CurrentDomain.BaseDirectory);
                while (!File.Exists(Path.Combine(dir.FullName, "data", "red.mp4"))) dir = dir.Parent;
                return Path.Combine(dir.FullName, "data");
            }
        }

        public static void Cube(string folder, Color color)
        {
            for (int i = 1; i <= 6; i++) Image(Path.Combine(folder, i + ".jpg"), color, 8, 8);
        }

        public static void Image(string file, Color color, int width, int height, ImageFormat format = null)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var bitmap = new Bitmap(width, height))
            {
                using (var g = Graphics.FromImage(bitmap)) g.Clear(color);
                bitmap.Save(file, format ?? ImageFormat.Jpeg);
            }
            // libgdiplus writes a JFIF header without a resolution; a camera's jpg has one (72 dpi here).
            byte[] bytes = File.ReadAllBytes(file);
            if (bytes.Length > 18 && bytes[3] == 0xE0 && bytes[6] == (byte)'J')
            {
                bytes[13] = 1;
                bytes[15] = bytes[17] = 72;
                File.WriteAllBytes(file, bytes);
            }
        }
    }
}
