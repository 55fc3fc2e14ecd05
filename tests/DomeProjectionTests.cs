using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DomeExample;
using TorleVia;
using TorleVia.EdgeBlenderExtensions;
using TorleVia.OmnitySDMNamespace;
using TorleVia.TalsanoSDMNamespace;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>001's licence, shaders, calibration and interface library as the example program runs them, then the calibration rules and the
    /// feature gates: with no activation every feature gives its locked result.</summary>
    [Collection("engine")]
    public class DomeProjectionTests : IDisposable
    {
        public DomeProjectionTests()
        {
            TestEngine.Init();
            Program.SetProfile(TestEngine.Root);
        }

        public void Dispose() { EngineHost.Reset(); }

        private static string Data(string name)
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "examples", "DomeExample", "data"))) dir = dir.Parent;
            return Path.Combine(dir.FullName, "examples", "DomeExample", "data", name);
        }

        [Fact]
        public void MadeUpReplyCodeAndWrongCobraActivationAreRefused()
        {
            var r = Program.LicenceAndActivation(Data("MitebexLicense.xml"), Data("serial.ini"));
            // The request code: the MD5 of the native machine code, empty with no native library.
            Assert.Contains("deviceID:d41d8cd98f00b204e9800998ecf8427e", (string)r["licence read"]);
            Assert.Contains("feature:OmniSpout:invalid", (string)r["licence read"]);
            Assert.Equal(false, r["CheckActivationFast(OmniSpout)"]);
            Assert.Equal(true, r["IncompatibleDrivers(OmniSpout)"]);
            Assert.Equal(true, r["IsRegistered(free features)"]);
            Assert.Equal("Activation, OK offered: False", r["activation window"]);
            Assert.Equal("window closed, callbacks: cancel", r["after Cancel"]);
            Assert.Equal(false, r["Activation.RegisteredCobra()"]);
            Assert.Equal("Cobra needsMitebexActivation, please contact at support@vendor.example with serial=CTD-0000-EXAMPLE MitebexActivation:00000000000000000000000000000000",
                r["FatalErrorExtension window"]);
        }

        [Fact]
        public void ShaderBundleIsAbsentAndEndsInTheFatalErrorWindow()
        {
            var r = Program.FinalPassShaders();
            Assert.StartsWith("ended in NullReferenceException", (string)r["Init"]);
            Assert.Equal(false, r["isDoneLoading"]);
            Assert.All(r.Where(p => p.Key.StartsWith("ApplySettings(")), p => Assert.True(Equals(p.Value, false) || p.Value == null));
            // The Cobra mode's refusal: no serial.ini yet, or a wrong activation in it.
            Assert.Contains("Cobra", (string)r["FatalErrorExtension window"]);
            Assert.Contains("support@vendor.example", (string)r["FatalErrorExtension window"]);
        }

        [Fact]
        public void CalibrationStaysBehindItsGate()
        {
            var r = Program.CalibrationAndWarp(Data("DEI"));
            Assert.Null(r["GetProjectors"]);
            Assert.Equal("[]", r["GetActiveProjectorMask"]);
            Assert.Equal("no mesh", r["OmnitySDMMeshMono.Read"]);
            Assert.Equal("0 vertices, 0 faces", r["TalsanoSDMBlendMesh"]);
            Assert.EndsWith("scale (1.0, -1.0) offset (0.0, 1.0)", (string)r["ActivateRenderer"]);
            Assert.Null(r["EngageWarp: _Warp"]);
        }

        [Fact]
        public void NativeLibraryAbsentClipboardHookUnsetImageLoaded()
        {
            var r = Program.InterfaceLibraryClipboardAndImages(Data("image.png"));
            Assert.Equal(false, r["API.NFMemoryAccessInit()"]);
            Assert.Equal(false, r["API.NFMemoryAccessAdquireLock(160, 160)"]);
            Assert.Equal("\"\"", r["API.NFMemoryAccessCode()"]);
            Assert.Equal(false, r["IsLoaded()"]);
            Assert.Equal("Exception: OMNI_IMPORT.funcSetTextEditorText function pointer not set yet", r["CopyToClipboard"]);
            Assert.Equal("text on the clipboard", r["CopyFromClipboard"]);
            Assert.StartsWith("3x2 Clamp, pixel (0,0) RGBA(1.000, 1.000, 0.000, 1.000)", (string)r["LoadImage"]);
            Assert.Equal("2x2", r["LoadImage(missing file)"]);
        }

        [Fact]
        public void MeshLinesParseByTokenCountAndFacesReverseWinding()
        {
            var v = MeshVertex.Parse("960 0 128 0.5 0");
            Assert.Equal(new Vector2(960f, 0f), v.XY);
            Assert.Equal(128, v.intensity);
            Assert.Equal(new Vector2(0.5f, 0f), v.uv);
            Assert.Null(MeshVertex.Parse("960 0 128 0.5"));
            Assert.Equal(0, MeshVertex.Parse("0 0 0.5 0 0").intensity);
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try { Assert.Equal(new Vector2(0.5f, 0f), MeshVertex.Parse("960 0 128 0.5 0").uv); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
            var f = MeshFace.Parse("[1 4 3]");
            Assert.Equal(new[] { 1, 3, 4 }, new[] { f.indicies0, f.indicies1, f.indicies2 });
            Assert.Null(MeshFace.Parse("1 2 x"));
            Assert.Null(MeshFace.Parse("0 0 255 0 0"));
        }

        [Fact]
        public void ProjectorViewportSetsTextureScaleAndOffset()
        {
            var r = new GameObject("screen").AddComponent<MeshRenderer>();
            r.sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
            var viewport = new Rect(1f / 3f, 0.5f, 1f / 3f, 0.5f);
            SDMClipMapperExtensions.ActivateRenderer(r, false, viewport);
            Assert.Equal(new Vector2(1f / 3f, 0.5f), r.sharedMaterial.mainTextureScale);
            Assert.Equal(new Vector2(1f / 3f, 0.5f), r.sharedMaterial.mainTextureOffset);
            SDMClipMapperExtensions.ActivateRenderer(r, true, viewport);
            Assert.Equal(new Vector2(1f / 3f, -0.5f), r.sharedMaterial.mainTextureScale);
            Assert.Equal(new Vector2(1f / 3f, 0.5f), r.sharedMaterial.mainTextureOffset);
        }

        [Fact]
        public void FeatureGatesStayClosedWithoutALicence()
        {
            var inverted = MatrixHelper.PerspectiveOffCenterWithPotentialInvert(-1, 2, -1, 1, 1, 100, MatrixMode.Inverted);
            var plain = MatrixHelper.PerspectiveOffCenterWithPotentialInvert(-1, 2, -1, 1, 1, 100, MatrixMode.Default);
            Assert.Equal(new[] { plain[1, 1], plain[0, 2], plain[2, 2], plain[2, 3] }, new[] { inverted[1, 1], inverted[0, 2], inverted[2, 2], inverted[2, 3] });
            Assert.Equal(FOVNormalizationExtensions._Lens1BangThetaDefault, FOVNormalizationExtensions._Lens1FThetaDefault);
            Assert.Equal(FOVNormalizationExtensions._Lens6BangThetaDefault, FOVNormalizationExtensions._Lens6FThetaDefault);
            // Open, it would index the shorter list past its end.
            BiclopsBlenderExtensions.DrawBlenderMesh(new List<Vector2> { Vector2.zero, Vector2.one }, new List<Vector2> { Vector2.right });
            Assert.Null(PaintMorphExtensions.Vector3ArrayToColorArray(new[] { Vector3.one }));
            var mesh = new TalsanoSDMBlendMesh();
            mesh.Read(Data(Path.Combine("DEI", "SystemData", "Dome", "LastCalibration", "ScalableData.ol0")));
            Assert.Empty(mesh.meshVertices);
        }

        [Fact]
        public void BicubicInterpolatorIsLockedWithoutActivation()
        {
            var grid = new float[4, 4];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    grid[i, j] = 1f + i + j;
            Assert.Equal(0f, BicubicInterpolator.getValuexy(grid, 0.5f, 0.5f));
            Assert.Equal(0f, BicubicInterpolator.CubicInterpolateF(1f, 2f, 3f, 4f, 0f));
        }

        [Fact]
        public void PaintMorphSerializeAndParseAreLockedWithoutActivation()
        {
            Assert.Equal("", PaintMorphExtensions.SerializeVectorArray(new[] { new Vector3(1f, 2f, 3f) }));
            Assert.Equal("", PaintMorphExtensions.SerializeColorArray(new[] { Color.red }));
            Assert.Null(PaintMorphExtensions.ParseVector3String("(1,2,3)(4,5,6)"));
        }
    }
}
