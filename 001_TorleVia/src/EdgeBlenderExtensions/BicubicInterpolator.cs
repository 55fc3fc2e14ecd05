/*
 * Samples a 4x4 grid with bicubic interpolation: a cubic runs along each row in x, then once more
 * across the four row results in y. Every result is 0 while a driver check fails; that check runs
 * on first use and is then cached.
 */
using UnityEngine;

namespace TorleVia.EdgeBlenderExtensions
{
	//Bicubic interpolation
	public static class BicubicInterpolator
	{
		private static bool? _IsRegisteredSuccessful = null;
		private static bool IsRegisteredSuccessful
		{
			get
			{
				if (_IsRegisteredSuccessful == null)
					_IsRegisteredSuccessful = !OmniDrivers.DisabledDrivers(OmnityPluginsIDs.EdgeBlender);
				return (bool)_IsRegisteredSuccessful;
			}
		}
		public static float getValuexy(float[,] xy, float x, float y)
		{
			return CubicInterpolateF(
			   CubicInterpolateF(xy[0, 0], xy[0, 1], xy[0, 2], xy[0, 3], x),
			   CubicInterpolateF(xy[1, 0], xy[1, 1], xy[1, 2], xy[1, 3], x),
			   CubicInterpolateF(xy[2, 0], xy[2, 1], xy[2, 2], xy[2, 3], x),
			   CubicInterpolateF(xy[3, 0], xy[3, 1], xy[3, 2], xy[3, 3], x), y);
		}
		/// <summary>
		/// Catmull-Rom form: t=0 gives P1 and t=1 gives P2. For example, P=(0,1,2,3) with t=0.5
		/// gives 0.5*(2+1+0+0)=1.5.
		/// </summary>
		public static float CubicInterpolateF(float P0, float P1, float P2, float P3, float t)
		{
			if (!IsRegisteredSuccessful)
				return 0f;
			float t_squared = (t * t);
			float t_cubed = (t * t) * t;
			return 0.5f *
					((2 * P1) +
					(-P0 + P2) * t +
					(2 * P0 - 5 * P1 + 4 * P2 - P3) * t_squared +
					(-P0 + 3 * P1 - 3 * P2 + P3) * t_cubed);
		}
	}
}
