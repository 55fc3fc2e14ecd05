/*
 * For the 127 to 128 step, moves the browser elements of each hotspot into that hotspot's
 * slideshow element; a hotspot without a slideshow keeps its browser children where they are.
 */
using System.Collections.Generic;
using System.Linq;

using System.Xml.Linq;

public class lanroLia_Patch127To128: lanroLia_iXMLPatcher
{
    public lanroLia_Patch127To128()
    {
        this.oldVersionNumber = 127;

        this.newVersionNumber = 128;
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
                    XElement slideshow = hotspot.Element("slideshow");

                    if (slideshow != null)
                    {

                        // ToList takes a snapshot, so the later removals do not disturb the lazily
                        // evaluated Elements sequence.
                        IEnumerable<XElement> browser = hotspot.Elements("browser").ToList();

                        foreach (XElement browserInstance in browser)
                        {
                            // Add copies an element that already has a parent, so the slideshow
                            // receives a copy, and the original has to be removed in the second
                            // loop.
                            slideshow.Add(browserInstance);
                        }

                        foreach (XElement browserInstance in browser)
                        {
                            browserInstance.Remove();
                        }
                    }
                }
            }
        }
    }

}
