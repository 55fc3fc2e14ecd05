/*
 * Adds default orientation values of "0", namely northCorrection on each location and goalPan and
 * goalTilt on each hotspot's location child, with the constructor declaring the version pair 98
 * and 125 that updateMediaVersionEntry writes from.
 */
using System;
using System.Collections.Generic;

using System.Xml.Linq;

public class lanroLia_Patch48To98: lanroLia_iXMLPatcher
{
    public lanroLia_Patch48To98()
    {
        this.oldVersionNumber = 98;

        this.newVersionNumber = 125;
    }



    public override void patch(XDocument locationsDoc)
    {

        IEnumerable<XElement> locations = locationsDoc.Root.Elements("location");


        foreach (XElement location in locations)
        {
            // Each attribute is added only when missing, so running the patch again changes
            // nothing and existing values stay.
            if (location.Attribute("northCorrection") == null)
            {
                XAttribute northCorrection = new XAttribute("northCorrection", "0");

                location.Add(northCorrection);
            }


            // Every link of each location gets default goalPan and goalTilt values of 0.
            foreach (XElement hotspot in location.Elements("hotspot"))
            {
                XElement link = hotspot.Element("location");

                // Hotspots without a location child get no goal values.
                if (link != null)
                {
                    if (link.Attribute("goalPan") == null)
                    {
                        XAttribute goalPan = new XAttribute("goalPan", "0");
                        link.Add(goalPan);
                    }

                    if (link.Attribute("goalTilt") == null)
                    {
                        XAttribute goalTilt = new XAttribute("goalTilt", "0");
                        link.Add(goalTilt);
                    }
                }
            }
        }

    }

}
