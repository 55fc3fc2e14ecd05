/*
 * Holds one hotspot of a location: the location it belongs to, its label text, a target id and a
 * tour flag.
 */
namespace PriroRex
{
    internal class LocationHotSpotInfo
    {
        public string locationId;

        public string text;

        public string targetId;

        public bool tour;

        public LocationHotSpotInfo(string locationId, string text, string targetId, string tour)
        {
            this.locationId = locationId;
            this.text = text;
            this.targetId = targetId;
            // bool.Parse accepts only "true" or "false" in any letter case; any other string
            // throws.
            this.tour = bool.Parse(tour);
        }
    }
}
