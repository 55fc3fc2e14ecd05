/*
 * For the 137 to 138 step, makes hotspot slideshows closable by default by adding closable="true"
 * wherever no closable attribute exists.
 */
using System;
using System.Collections.Generic;

using System.Xml.Linq;

public class lanroLia_Patch137To138 : lanroLia_iXMLPatcher
{
    public lanroLia_Patch137To138()
    {
        this.oldVersionNumber = 137;

        this.newVersionNumber = 138;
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
                    // Only the first slideshow child of each hotspot is checked, and an existing
                    // closable value, whether true or false, is kept.
                    if (slideshow != null &&  slideshow.Attribute("closable") == null)
                    {
                        XAttribute xcloseable = new XAttribute("closable", "true");
                        slideshow.Add(xcloseable);
                    }

                }
            }
        }

    }

}
