/*
 * For the 134 to 135 step, resets the POI default scale to 0.175 and appends a POITwoRows block
 * with DefaultScale 0.3 and DefaultDistance 6 under TourGeneratorDefaultValues.
 */
using System.Xml.Linq;

public class lanroLia_Patch134To135 : lanroLia_iXMLPatcher
{
    public lanroLia_Patch134To135()
    {
        this.oldVersionNumber = 134;

        this.newVersionNumber = 135;
    }


    public override void patch(XDocument locationsDoc)
    {

        //Fix POI Default Scale
        XElement tourGeneratorDefaultSettings = locationsDoc.Root.Element("TourGeneratorDefaultValues");

        // TourGeneratorDefaultValues, POI and DefaultScale must all exist; the old scale is
        // overwritten whatever its value was.
        XElement poiDefaultValue = tourGeneratorDefaultSettings.Element("POI").Element("DefaultScale");
        poiDefaultValue.Value = "0.175";

        XElement poiTwRowsDefaultValue = new XElement("POITwoRows");
        XElement poiTwoRowsDefaultScale = new XElement("DefaultScale", 0.3f);
        XElement poiTwoRowsDefaultDistance = new XElement("DefaultDistance", 6f);
        poiTwRowsDefaultValue.Add(poiTwoRowsDefaultScale);
        poiTwRowsDefaultValue.Add(poiTwoRowsDefaultDistance);


        tourGeneratorDefaultSettings.Add(poiTwRowsDefaultValue);

    }
}
