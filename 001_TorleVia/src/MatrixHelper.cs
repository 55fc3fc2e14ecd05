/*
 * Builds an off-center perspective projection matrix from frustum planes, using the same layout as
 * glFrustum, and optionally negates terms for an inverted mode.
 */
using UnityEngine;

namespace TorleVia
{
	public class MatrixHelper
	{
		/// <summary>
		/// Caches the driver check after first use, so the driver state is read only once per run.
		/// </summary>
		private static bool? _IsRegisteredSuccessful = null;
		private static bool IsRegisteredSuccessful{get{
			if(_IsRegisteredSuccessful == null){_IsRegisteredSuccessful = !OmniDrivers.DisabledDrivers(OmnityPluginsIDs.SphereRenderingExtensions);}
			return ((bool)_IsRegisteredSuccessful);
		}}
		public static Matrix4x4 PerspectiveOffCenterWithPotentialInvert(float left, float right, float bottom, float top, float near, float far, MatrixMode matrixMode)
		{
			// Inversion needs both MatrixMode.Inverted and an enabled SphereRenderingExtensions
			// driver.
			var invert = matrixMode == MatrixMode.Inverted && (IsRegisteredSuccessful);
			
			// For a symmetric frustum with left -1, right 1, bottom -1, top 1 and near 1, x =
			// 2*1/2 = 1 and a = 0. When inverted, y, a, c and d change sign.
			var x =  2.0f * near / (right - left);
			var y =  2.0f * near / (top - bottom) * ((invert) ? -1: 1); //not using the recipical
			var a = ((right + left) / (right - left)) * ((invert) ? -1: 1); //not using the recipical
			var b = (top + bottom) / (top - bottom);
			var c = (-(far + near) / (far - near)) * ((invert) ? -1: 1); //not using the recipical
			var d = (-2.0f * far * near / (far - near)) * ((invert) ? -1: 1); //not using the recipical
			var e = -1.0f;

			Matrix4x4 m = new Matrix4x4{
				[0,0] = x, 	[0,1] = 0,	[0,2] = a,	[0,3] = 0,
				[1,0] = 0, 	[1,1] = y,	[1,2] = b,	[1,3] = 0,
				[2,0] = 0, 	[2,1] = 0,	[2,2] = c,	[2,3] = d,
				[3,0] = 0, 	[3,1] = 0,	[3,2] = e,	[3,3] = 0
			};
			

			return m;
		}
		

		
	}
}
