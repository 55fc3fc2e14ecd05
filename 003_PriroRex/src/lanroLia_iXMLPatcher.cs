/*
 * Base for the version patchers: each subclass sets oldVersionNumber and newVersionNumber and
 * rewrites the document in patch.
 */
using System.Xml.Linq;

public abstract class lanroLia_iXMLPatcher
{
    public int oldVersionNumber;
    public int newVersionNumber;

    public abstract void patch(XDocument locationsDoc);

    /// <summary>
    /// Writes newVersionNumber into tourSettings/mediaVersion, creating that element if it is
    /// missing; tourSettings itself must exist.
    /// </summary>
    public void updateMediaVersionEntry(XDocument locationsDoc)
    {
        XElement mediaVersionNode = locationsDoc.Root.Element("tourSettings").Element("mediaVersion");
        if (mediaVersionNode != null)
        {
            mediaVersionNode.SetValue(newVersionNumber.ToString());
        }
        else
        {
            mediaVersionNode = new XElement("mediaVersion", newVersionNumber.ToString());
            locationsDoc.Root.Element("tourSettings").Add(mediaVersionNode);
        }
    }

}
