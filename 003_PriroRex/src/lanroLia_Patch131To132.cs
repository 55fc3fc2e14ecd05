/*
 * For the 131 to 132 step, gives an empty icon attribute to each hotspot that has a slideshow,
 * location or poi child but no icon yet.
 */
using System;
using System.Collections.Generic;

using System.Xml.Linq;

public class lanroLia_Patch131To132 : lanroLia_iXMLPatcher
{
    public lanroLia_Patch131To132()
    {
        this.oldVersionNumber = 131;

        this.newVersionNumber = 132;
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
                    XElement link = hotspot.Element("location");
                    XElement poi = hotspot.Element("poi");

                    // Any one of the three children is enough; a hotspot with none of them, or
                    // with an icon of any value, is left alone.
                    if (slideshow != null || link != null || poi != null)
                    {
                        if (hotspot.Attribute("icon") == null)
                        {
                            // The stored default is an empty string, not a missing attribute.
                            XAttribute icon = new XAttribute("icon", string.Empty);
                            hotspot.Add(icon);
                        }
                    }
                }
            }
        }
    }



    void Start()
    {

    }

    void Update()
    {
    }
}
