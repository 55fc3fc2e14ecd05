/*
 * A serializable set of frustum values: position offsets, yaw, roll and pitch, four edge angles
 * that default to a symmetric 90-degree field, and a gamma of 2.2.
 */
using System;
using UnityEngine;

namespace TorleVia.OmnitySDMNamespace
{
    [Serializable]
    public class SDMSDK_Frustum
    {
        public float XOffset, YOffset, ZOffset, ViewAngleB_Yaw, ViewAngleA_Roll, ViewAngleC_Pitch;

        public float LeftAngle = -45;
        public float RightAngle = 45;
        public float TopAngle = 45;
        public float BottomAngle = -45;

        public float Gamma = 2.2f;
    }
}
