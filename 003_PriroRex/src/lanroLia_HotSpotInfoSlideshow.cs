/*
 * Holds the settings for a slideshow hotspot: its folder, panel placement, timing and button
 * options, plus a list of nested spot records, each placed at posX and posY and typed as icon,
 * sound or text.
 */
using System.Collections.Generic;
using UnityEngine;

public class lanroLia_HotSpotInfoSlideshow : lanroLia_HotSpotInfo
{
	/// <summary>
	/// Per-spot record whose scale defaults to 1, with toggleID and iconClick starting as empty
	/// strings rather than null and its event list created empty.
	/// </summary>
	public class SlideShowSpotInfo
	{
		public enum SlideSpotType
		{
			icon,
			sound,
			text
		}

		public float posX;

		public float posY;

		public string correspondingFile;

		public string icon;

		public SlideSpotType slideSpotType;

		public string soundFile;

		public string OnEnd;

		public float scale = 1f;

		public bool autostart;

		public string toggleID = string.Empty;

		public string iconClick = string.Empty;

		public string visibility;

		public List<lanroLia_CustomEvent> allCustomEvents = new List<lanroLia_CustomEvent>();

		public bool pauseAllOtherSounds;

		public bool onlyOnce;

		public lanroLia_SlideshowManager slideManager;

		public string text;

		public float fontsize;

		public Color textcolor;
	}

	public string slideshowFolder;

	public float panelDistance;

	public float panelScale;

	public bool automaticSlideshow;

	public float pictureTime;

	public List<SlideShowSpotInfo> slideSpots = new List<SlideShowSpotInfo>();

	public bool showNextAndBackButton = true;

	public bool autoStart;

	public bool showLoadLocButton;

	public string loadLocID;

	public string loadLocButtonText;

	public bool autoOpenSlideshow;

	public bool closable = true;

	/// <summary>
	/// Starts empty for each instance; it maps integer keys to URL strings.
	/// </summary>
	public Dictionary<int, string> browserURLS = new Dictionary<int, string>();
}
