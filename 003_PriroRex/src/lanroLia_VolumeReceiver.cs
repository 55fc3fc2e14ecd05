/*
 * Volume receiver whose setVolume ignores the value and does nothing.
 */
using UnityEngine.Video;
using UnityEngine;

public class lanroLia_VolumeReceiver : lanroLia_iVolumeControllerReceiver
{
	public lanroLia_MenuEditorAttributesForSlideshow meafs;

	public override void setVolume(float volume)
	{
	}

}
