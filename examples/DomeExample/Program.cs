using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TorleVia;
using TorleVia.EdgeBlenderExtensions;
using TorleVia.OmnitySDMNamespace;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DomeExample
{
    /// <summary>Runs the coroutines that a job starts, as a behaviour of the dome core would.</summary>
    public class DomeRunner : MonoBehaviour { }

    /// <summary>What one job gave back, in order: a name and a value each.</summary>
    public class Report : List<KeyValuePair<string, object>>
    {
        public readonly string job;
        public Report(string job) { this.job = job; }
        public void Add(string name, object value) { Add(new KeyValuePair<string, object>(name, value)); }
        public object this[string name] { get { return this.Last(p => p.Key == name).Value; } }

        public void Print(TextWriter w)
        {
            foreach (var p in this) w.WriteLine(job + "  " + p.Key + " = " + (p.Value ?? "null"));
        }
    }

    /// <summary>
    /// The example for 001_TorleVia (dome projection), a library for a dome core that this program
    /// doesn't hold: it runs the licence, shader, calibration and interface-library checks on the files named on the command line and prints what came
    /// back. It does the engine host's part (the folders, the frame loop) and no more.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var named = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2) named[args[i].TrimStart('-')] = args[i + 1];
            if (!new[] { "licence", "serial", "dei", "png" }.All(named.ContainsKey))
            {
                Console.Error.WriteLine("usage: DomeExample.exe [--root DIR] --licence MitebexLicense.xml --serial serial.ini --dei CALIBRATION_DIR --png IMAGE.png");
                return 2;
            }
            string root;
            if (!named.TryGetValue("root", out root)) root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dome-run");
            SetPaths(root);
            LicenceAndActivation(named["licence"], named["serial"]).Print(Console.Out);
            FinalPassShaders().Print(Console.Out);
            CalibrationAndWarp(named["dei"]).Print(Console.Out);
            InterfaceLibraryClipboardAndImages(named["png"]).Print(Console.Out);
            EngineHost.Quit();
            return 0;
        }

        /// <summary>Lays out the engine's folders and this user's profile below root.</summary>
        public static void SetPaths(string root)
        {
            root = Path.GetFullPath(root);
            Application.productName = "DomeExample";
            Application.dataPath = Path.Combine(root, "DomeExample_Data");
            Application.streamingAssetsPath = Path.Combine(Application.dataPath, "StreamingAssets");
            Application.persistentDataPath = Path.Combine(root, "persistent");
            Application.temporaryCachePath = Path.Combine(root, "temp");
            Directory.CreateDirectory(Application.persistentDataPath);
            SetProfile(root);
        }

        /// <summary>The user's local application data as Windows lays it out: root/AppData/Local.</summary>
        public static void SetProfile(string root)
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetFullPath(root), "AppData", "Local"));
        }

        private static void Frames(int n)
        {
            for (int i = 0; i < n; i++) EngineHost.RunFrame();
        }

        private static string FatalErrorWindow()
        {
            var fatal = Object.FindObjectOfType<FatalErrorExtension>();
            if (fatal == null) return "none";
            Object.Destroy(fatal.gameObject);
            return fatal.message;
        }

        /// <summary>The feature licence (MitebexLicense.xml) and the Cobra activation (serial.ini).</summary>
        public static Report LicenceAndActivation(string licenceFile, string serialFile)
        {
            var r = new Report("licence");
            // Where SimpleActivation reads the licence: Mitebex/Omnity below the persistent data folder.
            string dir = Path.Combine(Application.persistentDataPath, "Mitebex", "Omnity");
            Directory.CreateDirectory(dir);
            File.Copy(licenceFile, Path.Combine(dir, "MitebexLicense.xml"), true);

            // The code sums up the licence it read, with the request code (deviceID), in a plain log,
            // which the assembly's Debug class (003's) drops unless debugOutput is on.
            string read = null;
            Application.LogCallback log = (text, stack, type) => { if (text.StartsWith("MitebexLicense:")) read = text; };
            Application.logMessageReceived += log;
            bool debugOutput = lanroLia_XML.debugOutput;
            lanroLia_XML.debugOutput = true;
            var features = new List<string> { "OmniSpout" };
            r.Add("CheckActivationFast(OmniSpout)", ActivationClass.CheckActivationFast(features));
            lanroLia_XML.debugOutput = debugOutput;
            Application.logMessageReceived -= log;
            if (read != null) r.Add("licence read", read.Trim().Replace(Environment.NewLine, "; "));
            r.Add("IncompatibleDrivers(OmniSpout)", OmniDrivers.IncompatibleDrivers(features));
            r.Add("IsRegistered(free features)", SimpleActivation.IsRegistered(new List<string> { "OmniMouse", "OmniSpinner", "OmniCameraHelper", "EasyMultiDisplay", "HeartRateMonitor" }));

            // The activation window: it asks for the reply code and offers OK only once every code is valid.
            string callbacks = "";
            OmniDrivers.CheckDriversAsynchronous(features, () => callbacks += " alreadyRegistered", () => callbacks += " ok", () => callbacks += " cancel");
            var activation = Object.FindObjectOfType<SimpleActivation>();
            Frames(1);
            r.Add("activation window", activation == null ? "none" : activation.simpleInput.title + ", OK offered: " + activation.simpleInput.allowOK);
            if (activation != null) activation.simpleInput.onCancel(); // its Cancel button
            Frames(1);
            r.Add("after Cancel", "window " + (activation == null ? "closed" : "open") + ", callbacks:" + callbacks);

            // Cobra TrueDimension keeps serial.ini in the user's local application data.
            string cobra = Path.Combine(Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)).FullName, "Local", "Fenmelio Foundation", "CobraTrueDimension");
            Directory.CreateDirectory(cobra);
            File.Copy(serialFile, Path.Combine(cobra, "serial.ini"), true);
            r.Add("Activation.RegisteredCobra()", Activation.RegisteredCobra());
            var screen = new GameObject("CobraScreen").AddComponent<MeshRenderer>();
            r.Add("ApplySettings(Cobra_TrueDimensionOn)", FinalPassSetup.ApplySettings(FinalPassShaderType.Cobra_TrueDimensionOn, screen));
            Frames(1);
            r.Add("FatalErrorExtension window", FatalErrorWindow());
            Object.Destroy(screen.gameObject);
            Frames(1);
            return r;
        }

        /// <summary>The final-pass shaders. The encrypted shader bundle isn't here and its key is a placeholder.</summary>
        public static Report FinalPassShaders()
        {
            var r = new Report("shaders");
            var runner = new GameObject("DomeRunner").AddComponent<DomeRunner>();
            var screen = runner.gameObject.AddComponent<MeshRenderer>();
            int seen = EngineHost.exceptions.Count;
            runner.StartCoroutine(FinalPassSetup.Init());
            Frames(1);
            r.Add("Init", EngineHost.exceptions.Count > seen ? "ended in " + EngineHost.exceptions[seen].GetType().Name + ": " + EngineHost.exceptions[seen].Message : "ended");
            r.Add("isDoneLoading", FinalPassSetup.isDoneLoading);
            foreach (var type in new[] { FinalPassShaderType.TalsanoDefault, FinalPassShaderType.Talsano6Channel, FinalPassShaderType.Equirectangular, FinalPassShaderType.OmniEdgeBlendShaderAdd, FinalPassShaderType.EdgeBlendVertexColor, FinalPassShaderType.Custom })
                r.Add("ApplySettings(" + type + ", renderer)", FinalPassSetup.ApplySettings(type, screen));
            r.Add("ApplySettings(Equirectangular3) material", FinalPassSetup.ApplySettings(FinalPassShaderType.Equirectangular3));
            r.Add("ApplySettings(Cobra_TrueDimensionOff, renderer)", FinalPassSetup.ApplySettings(FinalPassShaderType.Cobra_TrueDimensionOff, screen));
            Frames(1);
            r.Add("FatalErrorExtension window", FatalErrorWindow());
            Object.Destroy(runner.gameObject);
            Frames(1);
            return r;
        }

        /// <summary>Calibration and warp, on the Scalable Display (DEI) folder named.</summary>
        public static Report CalibrationAndWarp(string dei)
        {
            var r = new Report("calibration");
            Environment.SetEnvironmentVariable("SCALABLE_DISPLAY_DEI", Path.GetFullPath(dei));
            var projectors = OmnitySDMExtensions.GetProjectors(false, true);
            r.Add("GetProjectors", projectors == null ? null : string.Join("; ", projectors.Select(p => Path.GetFileName(p.file) + " " + p.rect + " mask " + p.maskFilenameURL)));
            string options = Directory.GetFiles(dei, "SDTOptions.txt", SearchOption.AllDirectories).First();
            r.Add("GetActiveProjectorMask", "[" + string.Join(" ", OmnitySDMExtensions.GetActiveProjectorMask(options)) + "]");

            var go = new GameObject("SDMMesh");
            var sdm = go.AddComponent<OmnitySDMMeshMono>();
            string meshFile = Directory.GetFiles(dei, "ScalableData.ol*", SearchOption.AllDirectories).OrderBy(f => f).First();
            sdm.Read(meshFile, FinalPassShaderType.EdgeBlendVertexColor, Texture2D.whiteTexture, rend => rend.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off, mesh => { });
            r.Add("OmnitySDMMeshMono.Read", sdm.m == null ? "no mesh" : sdm.m.vertexCount + " vertices, " + sdm.m.triangles.Length / 3 + " triangles");
            r.Add("TalsanoSDMBlendMesh", sdm.sdmBlendMesh.meshVertices.Count + " vertices, " + sdm.sdmBlendMesh.meshFaces.Count + " faces");

            var screen = go.GetComponent<Renderer>() ?? go.AddComponent<MeshRenderer>();
            if (screen.sharedMaterial == null) screen.sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
            var viewport = projectors != null && projectors.Length > 0 ? projectors[0].rect : new Rect(0, 0, 1, 1);
            SDMClipMapperExtensions.ActivateRenderer(screen, true, viewport);
            r.Add("ActivateRenderer", "flipY, viewport " + viewport + ": scale " + screen.sharedMaterial.mainTextureScale + " offset " + screen.sharedMaterial.mainTextureOffset);

            // A paint-morph warp: per-vertex offsets written to a file and read back.
            var offsets = new[] { new Vector3(0.01f, 0f, 0f), new Vector3(0f, -0.02f, 0f), new Vector3(0f, 0f, 0f), new Vector3(-0.01f, 0.01f, 0f) };
            Directory.CreateDirectory(Application.persistentDataPath);
            string warpFile = Path.Combine(Application.persistentDataPath, "warp.txt");
            File.WriteAllText(warpFile, PaintMorphExtensions.SerializeVectorArray(offsets));
            string warp = File.ReadAllText(warpFile);
            r.Add("warp written", "\"" + warp + "\"");
            var parsed = PaintMorphExtensions.ParseVector3String(warp);
            r.Add("warp read", parsed == null ? null : parsed.Length + " offsets");
            var warpTexture = new Texture2D(2, 2);
            PaintMorphExtensions.EngageWarp(warpTexture, PaintMorphExtensions.Vector3ArrayToColorArray(offsets), new List<Renderer> { screen });
            r.Add("EngageWarp: _Warp", screen.sharedMaterial.GetTexture("_Warp"));

            var grid = new float[4, 4];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    grid[i, j] = i + j;
            r.Add("BicubicInterpolator.getValuexy(i+j, 0.5, 0.5)", BicubicInterpolator.getValuexy(grid, 0.5f, 0.5f));
            BiclopsBlenderExtensions.DrawBlenderMesh(new List<Vector2> { Vector2.zero, Vector2.up }, new List<Vector2> { Vector2.right, Vector2.one });
            BiclopsBlenderExtensions.DrawPatch(new Mesh(), Vector3.zero, Quaternion.identity);
            r.Add("BiclopsBlenderExtensions", "DrawBlenderMesh and DrawPatch returned");
            var inverted = MatrixHelper.PerspectiveOffCenterWithPotentialInvert(-1, 1, -1, 1, 1, 100, MatrixMode.Inverted);
            r.Add("MatrixHelper Inverted [1,1] [0,2] [2,2]", inverted[1, 1] + " " + inverted[0, 2] + " " + inverted[2, 2]);
            r.Add("FOVNormalization lens 1..6", string.Join(" ", new[] { FOVNormalizationExtensions._Lens1FThetaDefault, FOVNormalizationExtensions._Lens2FThetaDefault, FOVNormalizationExtensions._Lens3FThetaDefault, FOVNormalizationExtensions._Lens4FThetaDefault, FOVNormalizationExtensions._Lens5FThetaDefault, FOVNormalizationExtensions._Lens6FThetaDefault }));
            // Apply_var is [Conditional] on GlobeUniformity_AVAILABLE or UNITY_EDITOR: a build without them drops the call.
            GlobeUniformityHelper.Apply_var(screen, 1f, 0.8f, 0.6f, 0.5f);
            r.Add("GlobeUniformityHelper.Apply_var: _IntensityAtApex", screen.sharedMaterial.GetFloat("_IntensityAtApex"));
            Object.Destroy(go);
            Frames(1);
            return r;
        }

        /// <summary>The Cobra interface library (absent here), the fatal-error window, the clipboard and images.</summary>
        public static Report InterfaceLibraryClipboardAndImages(string png)
        {
            var r = new Report("interface");
            var mem = new NFDistorterInterfaceDLL.API.NFDISTORTER_SHAREDMEM();
            r.Add("API.NFMemoryAccessInit()", NFDistorterInterfaceDLL.API.NFMemoryAccessInit());
            r.Add("API.NFMemoryAccessSetWarping(true)", NFDistorterInterfaceDLL.API.NFMemoryAccessSetWarping(true));
            r.Add("API.NFMemoryAccessAdquireLock(160, 160)", NFDistorterInterfaceDLL.API.NFMemoryAccessAdquireLock(160, 160, ref mem));
            r.Add("API.NFMemoryAccessCode()", "\"" + NFDistorterInterfaceDLL.API.NFMemoryAccessCode() + "\"");
            r.Add("IsLoaded()", NFDistorterInterfaceDLL.IsLoaded());

            var fatal = FatalErrorExtension.Spawn("Dome example: projector 2 lost its signal");
            Frames(1);
            r.Add("FatalErrorExtension window", fatal.message + " (stack trace kept: " + (fatal.stackTrace.Length > 0) + ")");
            try
            {
                // The window's "Copy to Clipboard" button.
                ClipboardExtensions.CopyToClipboard(fatal.message + Environment.NewLine + fatal.stackTrace);
                r.Add("CopyToClipboard", "copied");
            }
            catch (Exception e)
            {
                r.Add("CopyToClipboard", e.GetType().Name + ": " + e.Message);
            }
            Object.Destroy(fatal.gameObject); // its "Ignore" button
            Frames(1);
            GUIUtility.systemCopyBuffer = "text on the clipboard";
            r.Add("CopyFromClipboard", ClipboardExtensions.CopyFromClipboard());
            r.Add("HasProperty(TextEditor, SelectedText)", ClipboardExtensions.HasProperty(typeof(TextEditor), "SelectedText"));

            var image = ImageExtensions.LoadImage(png, TextureFormat.RGBA32, false, TextureWrapMode.Clamp);
            r.Add("LoadImage", image.width + "x" + image.height + " " + image.wrapMode + ", pixel (0,0) " + image.GetPixel(0, 0) + ", pixel (2,1) " + image.GetPixel(2, 1));
            var missing = ImageExtensions.LoadImage(png + ".missing", TextureFormat.RGBA32, false, TextureWrapMode.Clamp);
            r.Add("LoadImage(missing file)", missing.width + "x" + missing.height);
            return r;
        }
    }
}
