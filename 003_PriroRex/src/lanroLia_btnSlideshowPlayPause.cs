/*
 * Button command that toggles play and pause on the assigned slideshow manager.
 */
using UnityEngine;

public class lanroLia_btnSlideshowPlayPause : lanroLia_Execute {

	public lanroLia_SlideshowManager info;

	public override void Command(){
		info.playPause ();
	}
}
