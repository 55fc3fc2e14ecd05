/*
 * Converts the old invisible/showOnHover attribute pair into a single visibility attribute on the
 * slideshow and location children of each hotspot under each location, as the step from version
 * 125 to 127. Both child kinds go through the same rules in the same order: read invisible, pick a
 * value, drop the old attributes, then append visibility. A hotspot or child without an invisible
 * attribute is left as it is.
 */
using System;
using System.Collections.Generic;

using System.Xml.Linq;

public class lanroLia_Patch125To127: lanroLia_iXMLPatcher
{
    public lanroLia_Patch125To127()
    {
        this.oldVersionNumber = 125;

        this.newVersionNumber = 127;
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

                        XAttribute invisible = slideshow.Attribute("invisible");
                        if (invisible != null)
                        {
                            // The value starts empty, but every branch below overwrites it, so the
                            // attribute never reaches the document empty.
                            XAttribute visiblility = new XAttribute("visibility", string.Empty);

                            // The comparison is ordinal and case-sensitive: invisible="True" or
                            // "1" does not equal "true" and ends up as visible.
                            if (invisible.Value.Equals("true"))
                            {
                                XAttribute showOnHover = slideshow.Attribute("showOnHover");
                                if (showOnHover != null)
                                {
                                    // Mapping: invisible "true" with showOnHover "true" gives
                                    // onHoverOnly; with any other showOnHover value, or with none,
                                    // it gives hidden.
                                    if (showOnHover.Value.Equals("true"))
                                    {
                                        visiblility.Value = "onHoverOnly";
                                    }
                                    else
                                    {
                                        visiblility.Value = "hidden";
                                    }
                                    // showOnHover is removed only in this branch; when invisible
                                    // is not "true", an existing showOnHover stays on the
                                    // slideshow next to the new visibility attribute.
                                    showOnHover.Remove();
                                }
                                else
                                {
                                    visiblility.Value = "hidden";
                                }


                            }
                            else
                            {
                                visiblility.Value = "visible";
                            }

                            // Removing invisible before adding visibility means the element never
                            // holds both; running the patch a second time finds no invisible and
                            // changes nothing here.
                            invisible.Remove();

                            slideshow.Add(visiblility);
                        }
                    }


                    // The link child named location gets the same conversion as the slideshow
                    // above; a hotspot may carry both children, and each is converted on its own.
                    XElement link = hotspot.Element("location");
                    if (link != null)
                    {
                        XAttribute invisible = link.Attribute("invisible");
                        if (invisible != null)
                        {
                            XAttribute visiblility = new XAttribute("visibility", string.Empty);

                            if (invisible.Value.Equals("true"))
                            {
                                XAttribute showOnHover = link.Attribute("showOnHover");
                                if (showOnHover != null)
                                {
                                    if (showOnHover.Value.Equals("true"))
                                    {
                                        visiblility.Value = "onHoverOnly";
                                    }
                                    else
                                    {
                                        visiblility.Value = "hidden";
                                    }
                                    showOnHover.Remove();
                                }
                                else
                                {
                                    visiblility.Value = "hidden";
                                }


                            }
                            else
                            {
                                visiblility.Value = "visible";
                            }

                            invisible.Remove();

                            link.Add(visiblility);
                        }
                    }
                }
            }
        }
    }
}
