/*
 * For the 135 to 136 step, replaces each location's boolean loadLocAfterVideo attribute with
 * onPanoEnd="loadLocAfterVideo" when the old value was true.
 */
using System;
using System.Collections.Generic;

using System.Xml.Linq;

public class lanroLia_Patch135To136 : lanroLia_iXMLPatcher
{
    public lanroLia_Patch135To136()
    {
        this.oldVersionNumber = 135;

        this.newVersionNumber = 136;
    }


    public override void patch(XDocument locationsDoc)
    {
        IEnumerable<XElement> locations = locationsDoc.Root.Elements("location");
        foreach (XElement location in locations)
        {
            XAttribute loadLocAfterVideoAttr = location.Attribute("loadLocAfterVideo");

            if (loadLocAfterVideoAttr != null)
            {
                // bool.Parse accepts "true" or "false" in any letter case, with surrounding
                // spaces, and throws FormatException for anything else.
                if (bool.Parse(loadLocAfterVideoAttr.Value) == true)
                {
                    XAttribute onPanoEnd = new XAttribute("onPanoEnd", "loadLocAfterVideo");

                    location.Add(onPanoEnd);
                }

                // The old attribute is removed either way, so a false value leaves the location
                // with neither attribute.
                loadLocAfterVideoAttr.Remove();
            }


        }

    }
}
