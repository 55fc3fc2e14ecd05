/*
 * For the 128 to 129 step, strips the tour marker string from a hotspot's text attribute and flags
 * that hotspot with tourHotspot="true" instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Linq;

using PriroRex;

public class lanroLia_Patch128To129 : lanroLia_iXMLPatcher
{
    public lanroLia_Patch128To129()
    {
        this.oldVersionNumber = 128;

        this.newVersionNumber = 129;
    }



    public override void patch(XDocument locationsDoc)
    {

        IEnumerable<XElement> locations = locationsDoc.Root.Elements("location");


        foreach (XElement location in locations)
        {
            IEnumerable<XElement> hotspots = location.Elements("hotspot");
            if (hotspots != null)
            {

                foreach (XElement hotspot in hotspots)
                {

                    // Only hotspots whose text contains the marker are changed; the others get no
                    // tourHotspot attribute at all.
                    if (hotspot.Attribute("text") != null && hotspot.Attribute("text").Value != null && hotspot.Attribute("text").Value.Contains(MiteTraTourGenerator.TourMarker))
                    {
                        string text = hotspot.Attribute("text").Value;
                        // Replace removes every occurrence, so a marker that appears twice leaves
                        // none behind, and a text that held only the marker becomes empty.
                        string textWithouttypeMarker = text.Replace(MiteTraTourGenerator.TourMarker, string.Empty);

                        hotspot.SetAttributeValue("text", textWithouttypeMarker);

                        hotspot.SetAttributeValue("tourHotspot", "true");

                    }
                }
            }
        }
    }

}
