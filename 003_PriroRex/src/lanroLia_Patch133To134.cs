/*
 * For the 133 to 134 step, makes sure tourSettings holds a customUI element with customColors and
 * customTextures children, each created with active="false".
 */
using System.Xml.Linq;

public class lanroLia_Patch133To134 : lanroLia_iXMLPatcher
{
    public lanroLia_Patch133To134()
    {
        this.oldVersionNumber = 133;

        this.newVersionNumber = 134;
    }



    public override void patch(XDocument locationsDoc)
    {
        XElement tourSettingsElement = locationsDoc.Root.Element("tourSettings");

        // Without tourSettings the patch does nothing. Each of the three elements is created only
        // when missing, so an existing customUI keeps its content and receives only the children
        // it lacks, and an existing customColors keeps its own active value.
        if (tourSettingsElement != null)
        {
            XElement customUIElement = tourSettingsElement.Element("customUI");
            if (customUIElement == null)
            {
                customUIElement = new XElement("customUI");
                tourSettingsElement.Add(customUIElement);
            }

            XElement customColorsELement = customUIElement.Element("customColors");
            if (customColorsELement == null)
            {
                customColorsELement = new XElement("customColors");
                // XmlConvert writes the bool as lowercase "false".
                XAttribute customColorsActive = new XAttribute("active", false);
                customColorsELement.Add(customColorsActive);
                customUIElement.Add(customColorsELement);
            }

            XElement customTexturesELement = customUIElement.Element("customTextures");
            if (customTexturesELement == null)
            {
                customTexturesELement = new XElement("customTextures");
                XAttribute customTexturesActive = new XAttribute("active", false);
                customTexturesELement.Add(customTexturesActive);
                customUIElement.Add(customTexturesELement);
            }
        }
    }
}
