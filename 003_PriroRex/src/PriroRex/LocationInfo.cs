/*
 * Plain data record for one location, keeping every value as a string, including pan, tilt,
 * category and two date-related ids.
 */
namespace PriroRex
{
    internal class LocationInfo
    {
        public string id;
        public string name;
        public string pan;
        public string tilt;
        public string category;

        public string dateUpId;
        public string dateDownId;

        public string background;
        public string northCorrection; //hotspot backgroundXRotation
        public string OnBackgroundEnd;

        /// <summary>
        /// Leaves every field null so that fields can be assigned one by one.
        /// </summary>
        public LocationInfo()
        {
        }

        public LocationInfo(string id, string name, string category)
        {
            this.id = id;
            this.name = name;
            this.category = category;
        }
    }
}
