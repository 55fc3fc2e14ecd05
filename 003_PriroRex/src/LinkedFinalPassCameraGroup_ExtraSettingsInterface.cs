using UnityEngine;
using UnityEngine.Rendering;

#if PLATFORM_LUMIN && UNITY_2020_1_OR_NEWER
using UnityEngine.XR.MagicLeap;
#endif

public interface LinkedFinalPassCameraGroup_ExtraSettingsInterface
{
	void WriteExtraSettings (System.Xml.XmlTextWriter xmlWriter);
	void ReadExtraSettings (System.Xml.XPath.XPathNavigator currentGroup);

	void DrawGUIExtra (Omnity anOmnity);

	void RemoveOrKeepGroupCallBack <T> (Omnity anOmnity, LinkedFinalPassCameraGroupBase <T> _linkedFinalPassCameraGroupBase, bool keepThis) where T : LinkedFinalPassCameraGroup_ExtraSettingsInterface, new() ;
}
