/*
 * For the 130 to 131 step, marks each loading info note under tourSettings as enabled.
 */
using System.Collections.Generic;

using System.Xml.Linq;

public class lanroLia_Patch130To131 : lanroLia_iXMLPatcher
{
    public lanroLia_Patch130To131()
    {
        this.oldVersionNumber = 130;

        this.newVersionNumber = 131;
    }


    public override void patch(XDocument locationsDoc)
    {
        // tourSettings must exist; if the loadingInfoNotesSettings element is missing, the patch
        // ends with nothing changed.
        XElement tourSettings = locationsDoc.Root.Element("tourSettings");
        XElement loadingInfoNotes = tourSettings.Element("loadingInfoNotesSettings");

        if (loadingInfoNotes != null)
        {
            IEnumerable<XElement> infoNodes = loadingInfoNotes.Elements("loadingInfoNote");

            foreach (XElement infotNote in infoNodes)
            {
                // The attribute is added rather than set, so each note is expected to carry no
                // enabled attribute yet.
                XAttribute attribute = new XAttribute("enabled", "true");
                infotNote.Add(attribute);
            }
        }
    }
}
