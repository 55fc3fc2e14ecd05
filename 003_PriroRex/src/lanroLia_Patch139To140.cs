/*
 * For the 139 to 140 step, gives each hotspot that has no child elements a poi child whose
 * headline is the hotspot's text and whose subheadline is empty.
 */
using System;
using System.Collections.Generic;

using System.Xml.Linq;

public class lanroLia_Patch139To140 : lanroLia_iXMLPatcher
{
    public lanroLia_Patch139To140()
    {
        this.oldVersionNumber = 139;

        this.newVersionNumber = 140;
    }




    public override void patch(XDocument locationsDoc)
      {

        IEnumerable<XElement> locations = locationsDoc.Root.Elements("location");
       

        foreach (XElement location in locations)
        {
            
            IEnumerable<XElement> hotspots = location.Elements("hotspot");
            foreach (XElement hotspot in hotspots)
            {
                
                // HasElements ignores attributes, so a hotspot that has only attributes counts as
                // empty, while any child element, even an unrelated one, makes the loop skip it.
                if (!hotspot.HasElements)
                {
                    // A hotspot reaching this point must carry a text attribute.
                    string text = hotspot.Attribute("text").Value;
                    XElement poi = new XElement("poi");
                    XAttribute headline = new XAttribute("headline", text);
                    XAttribute subheadline = new XAttribute("subheadline", string.Empty);
                    poi.Add(headline);
                    poi.Add(subheadline);

                   hotspot.Add(poi);
                    
                }
                
            }

        }

    }

}
