/*
 * Adds sound settings to a hotspot record and fills them from the sound child of a hotspot XML
 * element.
 */
using System.Globalization;
using System.Xml.Linq;

public class lanroLia_HotSpotInfoSound : lanroLia_HotSpotInfo
{
	public string soundPath;

	public float soundFallOff;

	public float volume;

	public string OnEnd;

	public void AssignSoundParameters(XElement hotspot, string locationId)
	{
		XElement xElement = hotspot.Element("sound");
		if (xElement != null)
		{
			string value = xElement.Attribute("path").Value;
			// A bare file name is made relative to its location, so "wind.ogg" in location "A"
			// becomes "A/wind.ogg", while a path that contains a slash is kept as given.
			if (!value.Contains("/"))
			{
				value = locationId + "/" + value;
			}
			soundPath = value;
			soundFallOff = float.Parse(xElement.Attribute("falloff").Value, CultureInfo.InvariantCulture);
			volume = float.Parse(xElement.Attribute("volume").Value, CultureInfo.InvariantCulture);
			if (xElement.Attribute("on_end") != null)
			{
				string value2 = xElement.Attribute("on_end").Value.ToLower();
				OnEnd = value2;
			}
			else
			{
				OnEnd = "loop";
			}
		}
	}
}
