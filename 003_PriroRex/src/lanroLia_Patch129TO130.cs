/*
 * For the 129 to 130 step, gives the first sound child of each hotspot a volume of 0.8 when it has
 * none, and leaves an existing volume untouched.
 */
using System;
using System.Collections.Generic;

using System.Xml.Linq;

public class lanroLia_Patch129TO130 : lanroLia_iXMLPatcher
{
    public lanroLia_Patch129TO130()
    {
        this.oldVersionNumber = 129;

        this.newVersionNumber = 130;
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

                    XElement soundElement = hotspot.Element("sound");

                    if (soundElement != null && soundElement.Attribute("volume") == null)
                    {
                        // The float is written through XmlConvert, so the attribute text is "0.8"
                        // whatever the current culture is.
                        XAttribute volume = new XAttribute("volume", 0.8f);
                        soundElement.Add(volume);
                    }

                }
            }
        }
    }

}
