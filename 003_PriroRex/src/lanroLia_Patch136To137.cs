/*
 * For the 136 to 137 step, adds four text and transparency flags to tourSettings and a hideText
 * attribute to each hotspot, all defaulting to "false"; the tourSettings part is skipped when that
 * element is missing, while the hotspot part runs regardless.
 */
using System;
using System.Collections.Generic;

using System.Xml.Linq;

public class lanroLia_Patch136To137 : lanroLia_iXMLPatcher
{
    public lanroLia_Patch136To137()
    {
        this.oldVersionNumber = 136;

        this.newVersionNumber = 137;
    }


    public override void patch(XDocument locationsDoc)
    {
        XElement tourSettingsElement = locationsDoc.Root.Element("tourSettings");

        if (tourSettingsElement != null)
        {

            // Each flag is looked up by name and created only when absent, so values already in
            // the document survive, and the four checks do not depend on each other.
            XElement hideAllHotspotTexts = tourSettingsElement.Element("hideAllHotspotTexts");
            if (hideAllHotspotTexts == null)
            {
                // The new child holds "false" as its text value, not as an attribute.
                hideAllHotspotTexts = new XElement("hideAllHotspotTexts", "false");
                tourSettingsElement.Add(hideAllHotspotTexts);
            }

            XElement hideAllSlideshowTexts = tourSettingsElement.Element("hideAllSlideshowTexts");
            if (hideAllSlideshowTexts == null)
            {
                hideAllSlideshowTexts = new XElement("hideAllSlideshowTexts", "false");
                tourSettingsElement.Add(hideAllSlideshowTexts);
            }

            // When all four flags are missing, they are appended at the end of tourSettings in
            // this order.
            XElement disableTransparencyOfHotspotButtons = tourSettingsElement.Element("disableTransparencyOfHotspotButtons");
            if (disableTransparencyOfHotspotButtons == null)
            {
                disableTransparencyOfHotspotButtons = new XElement("disableTransparencyOfHotspotButtons", "false");
                tourSettingsElement.Add(disableTransparencyOfHotspotButtons);
            }


            XElement disableTransparencyOfSlideshowButtons = tourSettingsElement.Element("disableTransparencyOfSlideshowButtons");
            if (disableTransparencyOfSlideshowButtons == null)
            {
                disableTransparencyOfSlideshowButtons = new XElement("disableTransparencyOfSlideshowButtons", "false");
                tourSettingsElement.Add(disableTransparencyOfSlideshowButtons);
            }


        }

        // This pass does not depend on tourSettings; it walks only the hotspots directly under
        // each location.
        IEnumerable<XElement> locations = locationsDoc.Root.Elements("location");
        foreach (XElement location in locations)
        {

            IEnumerable<XElement> hotspots = location.Elements("hotspot");
            if (hotspots != null)
            {
                foreach (XElement hotspot in hotspots)
                {
                    XAttribute XhideText = hotspot.Attribute("hideText");
                    // An existing hideText keeps its value; only hotspots without one get "false".
                    if (XhideText == null)
                    {
                        XhideText = new XAttribute("hideText", "false");
                        hotspot.Add(XhideText);
                    }



                }   
            }
        }

    }
}
