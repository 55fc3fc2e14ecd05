/*
 * Upgrades a locations XML document from version 98 to 125 by adding scale and distance attributes
 * to hotspots under each location element. The constructor records the version pair in fields
 * inherited from lanroLia_iXMLPatcher.
 */
using UnityEngine;
using System.Xml.Linq;

public class lanroLia_Patch98To125 : lanroLia_iXMLPatcher {

	public lanroLia_Patch98To125() {
		oldVersionNumber = 98;
		newVersionNumber = 125;
	}

	public override void patch(XDocument locationsDoc) {

		//	watch locations
		var watchLocations = locationsDoc.Root.Elements("location");
		foreach (var watchLocation in watchLocations) {

			//	add scale and distance to hotspots
			var hotspots = watchLocation.Elements("hotspot");
			if (hotspots != null) {
				foreach (var hotspot in hotspots) {
					// Runs before the slideshow branch, so a hotspot holding both a location and a
					// slideshow gets scaleH 0.8, not 1.75. Attributes that already exist are left
					// as they are.
					if (hotspot.Element("location") != null) {
						if (hotspot.Attribute("scaleH") == null) {
							var attr = new XAttribute("scaleH", 0.8f);
							hotspot.Add(attr);
						}

						if (hotspot.Attribute("distanceH") == null) {
							var attr = new XAttribute("distanceH", 17.0f);
							hotspot.Add(attr);
						}
					}

                    if (hotspot.Element("slideshow") != null) {
						var slideshow = hotspot.Element("slideshow");

						// Slideshow scale and distance are forced to 3.75 and 20 whether or not
						// they were already set; the hotspot's own attributes are added only when
						// missing.
						if (slideshow.Attribute("scale") == null) {
							var attr = new XAttribute("scale", 3.75f);
							slideshow.Add(attr);
						} else {
							slideshow.Attribute("scale").Value = "3.75";
						}

						if (slideshow.Attribute("distance") == null) {
							var attr = new XAttribute("distance", 20.0f);
							slideshow.Add(attr);
						}
						else {
							slideshow.Attribute("distance").Value = "20.0";
						}

						if (hotspot.Attribute("scaleH") == null) {
							var attr = new XAttribute("scaleH", 1.75f);
							hotspot.Add(attr);
						}

						if (hotspot.Attribute("distanceH") == null) {
							var attr = new XAttribute("distanceH", 17.0f);
							hotspot.Add(attr);
						}
					}
				}
			}
		}

	}
}
