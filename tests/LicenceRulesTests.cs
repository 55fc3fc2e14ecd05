using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The licence rules as cpymngr reads them: the feature table and the state bits.</summary>
    [Collection("engine")]
    public class LicenceRulesTests
    {
        public LicenceRulesTests() { TestEngine.Init(); }

        [Fact]
        public void AFreshManagerIsAFreeLicenceThatAllowsNoFeature()
        {
            var go = new GameObject("licence");
            go.SetActive(false);
            var mngr = go.AddComponent<cpymngr>();
            mngr.instantCheck = false;
            go.SetActive(true);
            Assert.Equal("Free License", mngr.clrnm);
            foreach (var feature in new[] { "MULTIUSER", "MU_SYNC", "TOUR_ARROW", "STEREOSCOPIC", "NOADVERTISMENTS", "CSTM_LogoSplash" })
                Assert.DoesNotContain(mngr.lcns, mngr.nlcks(feature));
            Assert.False(cpymngr.Get(mngr.stt, (int)MTS.Editor));
            Assert.False(cpymngr.Get(mngr.stt, (int)MTS.HasValidLicense));
            Assert.False(cpymngr.Get(mngr.stt, (int)MTS.Unrestricted));
            Object.DestroyImmediate(go);
        }

        [Fact]
        public void FeaturesFollowTheLicenceLevels()
        {
            var table = new lcns();
            Assert.Contains(9, table.lc("NOADVERTISMENTS"));
            Assert.DoesNotContain(9, table.lc("MULTIUSER"));
            Assert.Contains(68, table.lc("MULTIUSER"));
            Assert.DoesNotContain(68, table.lc("MU_SYNC"));
            Assert.Contains(72, table.lc("MU_SYNC"));
            Assert.Empty(table.lc("NO_SUCH_FEATURE"));
        }

        [Fact]
        public void StateBitsAreSetAndReadAtTheirPositions()
        {
            byte state = 0;
            cpymngr.Set(ref state, (int)MTS.Locked, true);
            cpymngr.Set(ref state, (int)MTS.HasUpToDateLogo, true);
            Assert.Equal((byte)((1 << 6) | (1 << 3)), state);
            Assert.True(cpymngr.Get(state, (int)MTS.Locked));
            Assert.False(cpymngr.Get(state, (int)MTS.HasUpToDateSplash));
            cpymngr.Set(ref state, (int)MTS.Locked, false);
            Assert.False(cpymngr.Get(state, (int)MTS.Locked));
            // The sharing unlocks stand above every flag that cpymngr sets.
            Assert.False(cpymngr.Get(255, lanroLia_Unlock.Android));
            Assert.False(cpymngr.Get(255, lanroLia_Unlock.iOS));
        }
    }
}
