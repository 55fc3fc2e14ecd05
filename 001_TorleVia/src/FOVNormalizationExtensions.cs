/*
 * Supplies default coefficients for six lens terms. When the SphereRenderingExtensions driver is
 * disabled, each getter returns the matching fixed constant below. Otherwise the getters return an
 * identity-like set: term 6 is 1 and terms 1 to 5 are 0. The driver check runs once and is cached,
 * so the defaults never change during a run.
 */
namespace TorleVia
{
    public class FOVNormalizationExtensions
    {
        /// <summary>
        /// Fallback values returned by the getters only while the driver is disabled.
        /// </summary>
        public const float _Lens6BangThetaDefault = 0.2798f;
        public const float _Lens5BangThetaDefault = -0.6875f;
        public const float _Lens4BangThetaDefault = 0.7351f;
        public const float _Lens3BangThetaDefault = -0.3472f;
        public const float _Lens2BangThetaDefault = 0.0977f;
        public const float _Lens1BangThetaDefault = 0.9221f;
        /// <summary>
        /// Null until the first getter reads IsRegisteredSuccessful.
        /// </summary>
        private static bool? _IsRegisteredSuccessful;
        private static bool IsRegisteredSuccessful
        {
            get
            {
                if (!_IsRegisteredSuccessful.HasValue)
                    _IsRegisteredSuccessful = (
                        !OmniDrivers.DisabledDrivers(OmnityPluginsIDs.SphereRenderingExtensions)
                    );
                return _IsRegisteredSuccessful.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Registered: 1. Disabled: 0.2798.
        /// </summary>
        public static float _Lens6FThetaDefault
        {
            get
            {
                if (!IsRegisteredSuccessful) return _Lens6BangThetaDefault;
                return 1f;
            }
        }

        /// <summary>
        /// Terms 1 to 5 follow the same pattern with 0 as the registered value; term 5, for
        /// example, gives -0.6875 when the driver is disabled.
        /// </summary>
        public static float _Lens5FThetaDefault
        {
            get
            {
                if (!IsRegisteredSuccessful) return _Lens5BangThetaDefault;
                return 0f;
            }
        }

        public static float _Lens4FThetaDefault
        {
            get
            {
                if (!IsRegisteredSuccessful) return _Lens4BangThetaDefault;
                return 0f;
            }
        }

        public static float _Lens3FThetaDefault
        {
            get
            {
                if (!IsRegisteredSuccessful) return _Lens3BangThetaDefault;
                return 0f;
            }
        }

        public static float _Lens2FThetaDefault
        {
            get
            {
                if (!IsRegisteredSuccessful) return _Lens2BangThetaDefault;
                return 0f;
            }
        }

        public static float _Lens1FThetaDefault
        {
            get
            {
                if (!IsRegisteredSuccessful) return _Lens1BangThetaDefault;
                return 0f;
            }
        }
    }
}
