using System.Collections.Generic;
using System.IO;
using TorleVia;
using TorleVia.EdgeBlenderExtensions;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>001's features stay behind their licence: with no activation they give their locked results.</summary>
    [Collection("engine")]
    public class DomeProjectionTests
    {
        public DomeProjectionTests() { TestEngine.Init(); }

        [Fact]
        public void MadeUpReplyCodeIsRefused()
        {
            string dir = Path.Combine(Application.persistentDataPath, "Mitebex", "Omnity");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "MitebexLicense.xml"),
                "<license>\n\t<feature>\n\t\t<key>OmniSpout</key>\n\t\t<value>0123456789abcdef0123456789abcdef</value>\n\t</feature>\n</license>\n");
            Assert.False(SimpleActivation.IsRegistered(new List<string> { "OmniSpout" }));
            Assert.True(OmniDrivers.IncompatibleDrivers(new List<string> { "OmniSpout" }));
            // The free features need no code.
            Assert.True(SimpleActivation.IsRegistered(new List<string> { "OmniMouse" }));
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
