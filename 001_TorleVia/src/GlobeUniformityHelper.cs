/*
 * Pushes the four globe-uniformity shader values into a renderer's shared material. Calls are
 * compiled in only where a listed conditional symbol is defined. Unlike the other helpers, it does
 * not check whether a driver is registered.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TorleVia
{
    public class GlobeUniformityHelper
    {
        private static bool? _IsRegisteredSuccessful;
        private static bool IsRegisteredSuccessful
        {
            get
            {
                if (!_IsRegisteredSuccessful.HasValue)
                    _IsRegisteredSuccessful = (
                        !OmniDrivers.DisabledDrivers(OmnityPluginsIDs.GlobeUniformity)
                    );
                return _IsRegisteredSuccessful.GetValueOrDefault();
            }
        }



        /// <summary>
        /// The Conditional attributes remove every call site unless GlobeUniformity_AVAILABLE or
        /// UNITY_EDITOR is defined there. Because the values go to sharedMaterial, every renderer
        /// using that material changes.
        /// </summary>
        [System.Diagnostics.Conditional("GlobeUniformity_AVAILABLE")]
        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        public static void Apply_var(
              Renderer r
            , float intensityAtApex
            , float intensityAtEquator
            , float intensityAtSummit
            , float equatorR
        )
        {

            if (r != null && r.sharedMaterial != null)
            {
                r.sharedMaterial.SetFloat("_IntensityAtApex", intensityAtApex);
                r.sharedMaterial.SetFloat("_IntensityAtEquator", intensityAtEquator);
                r.sharedMaterial.SetFloat("_IntensityAtSummit", intensityAtSummit);
                r.sharedMaterial.SetFloat("_EquatorR", equatorR);
            }
            else
            {
                // Only logs; a null renderer or material is skipped rather than thrown on.
                Debug.Log("Missing renderer material");
            }
        }
    }
}
