/*
 * Declares integer-coded enums that select the final-pass shader, the projection matrix mode and
 * the plugin identifiers.
 */
using TorleVia.TalsanoSDMNamespace;

namespace TorleVia
{
	public enum FinalPassShaderType
	{
		/// <summary>
		/// Every member has an explicit number, so adding or reordering members never shifts an
		/// existing member's integer. Values are spaced into bands (0-4, 20s, 100s, 200s and up)
		/// rather than running in sequence.
		/// </summary>
		TalsanoDefault = 0, //Do not change this.
		Custom = 1, //Do not change this.
		Talsano4Channel = 2,
		Talsano6Channel = 3,
		Talsano4ChannelAlpha = 4,
		Cobra_TrueDimensionOn = 20,
		Cobra_TrueDimensionOff = 21,
		Cobra_TrueDimensionOffFlat = 22,
		Talsano6ChannelWarpPreviewUniformity = 100,
		Talsano6ChannelWarpPreview = 101,
        TalsanoPosterWarp = 200,
		Equirectangular3 = 250,
		Equirectangular6 = 251,
		Equirectangular = 252,
		Custom_ApplicationLoaded = 300,
		LineShader = 500,
		OmniEdgeBlendShaderAdd = 600,
		OmniEdgeBlendShaderMultiply = 601,
		OmniEdgeBlendShaderSubtract = 602,
		ViosoShader = 700,
		ViosoShaderFlat = 701,
		EdgeBlendVertexColor = 800,
		EdgeBlendVertexColorPerspective = 801
	}

	/// <summary>
	/// Values 0-3 are named modes, and the Special_ members start at 10.
	/// </summary>
	public enum MatrixMode
	{
		Default = 0,
		Inverted = 1,
		Orthographic = 2,
		HorizontalFOV = 3,
		Special_0 = 10,
		Special_1 = 11,
		Special_2 = 12,
		Special_3 = 13,
		Special_4 = 14,
		Special_5 = 15,
		Special_6 = 16,
		Special_7 = 17,
		Special_8 = 18,
		Special_9 = 19,
		Special_10 = 20,
		Special_11 = 11,
		Special_12 = 12,
	}

	/// <summary>
	/// Has no access modifier, so it is internal to the assembly, unlike the two public enums
	/// above. Identifiers are grouped by range: 1000s, 2000, 3000s, 4000s, 5000 and 100000 and
	/// above.
	/// </summary>
	enum TalsanoPluginsIDs
	{
		PaintMorph = 1000,
		BiclopsBlender = 1001,
		EdgeBlender = 1002,
		GlobeUniformity = 1003,
		SDMCalibration = 1004,
		SDMCalibrationOrthographic = 1005,
		SDMCalibrationStereoTwoPass = 1006,
		TalsanoSDMScreenManager = 1007,
		FOVNormalization = 1010,
		OmniSpinner = 1011,
		CustomObjLoader = 1020,
		OmniVioso = 1030,
		OmniMouse = 2000,
		LinkComponents = 3000,
		StereoCombiner = 3001,
		OmniCameraHelper = 3010,
		OmniSpout = 3500,
		OmniVR = 3600,
		OmniPlayerClipMapper = 4001,
		ClipMapperSDM = 4002,
		CobraHelper = 5000,
		EasyMultiDisplay = 100000,
		EasyMultiDisplay3 = 100003,
		HeartRateMonitor = 100010,
		SphereRenderingExtensions = 100020,
		SDMCalibrationStereoOrthoPerspective = 100021,
	}

}
