/*
 * For the 132 to 133 step, gives each location a volume attribute of "0.6" unless it already has
 * one, so existing location volumes are kept and hotspot sounds are not touched.
 */
using System;
using System.Collections.Generic;

using System.Xml.Linq;

public class lanroLia_Patch132To133 : lanroLia_iXMLPatcher
{
    public lanroLia_Patch132To133()
    {
        this.oldVersionNumber = 132;
        this.newVersionNumber = 133;
    }



    public override void patch(XDocument locationsDoc)
    {

        IEnumerable<XElement> locations = locationsDoc.Root.Elements("location");


        foreach (XElement location in locations)
        {
            if (location.Attribute("volume") == null)
            {
                XAttribute panoVolume = new XAttribute("volume", "0.6");

                location.Add(panoVolume);
            }
        }
    }
}
