using System.Xml.Linq;

public class lanroLia_Patch138To139 : lanroLia_iXMLPatcher
{
    public lanroLia_Patch138To139()
    {
        this.oldVersionNumber = 138;

        this.newVersionNumber = 139;
    }




    /// <summary>
    /// Adds the default crosshair size 0.0375, the same value as lanroLia_XML.crosshairSize.
    /// tourSettings must exist.
    /// </summary>
    public override void patch(XDocument locationsDoc)
    {
        XElement tourSettingsElement = locationsDoc.Root.Element("tourSettings");
        if (tourSettingsElement.Element("crosshairSize") == null)
        {
            XElement size = new XElement("crosshairSize", 0.0375f);
            tourSettingsElement.Add(size);
        }

    }

}
