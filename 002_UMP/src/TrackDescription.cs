namespace UMP
{
    /// <summary>
    /// One audio or subtitle track of the current media, as libVLC lists it.
    /// </summary>
    public class TrackDescription
    {
        public TrackDescription(int id, string name)
        {
            Id = id;
            Name = name;
        }

        /// <summary>
        /// libVLC's track id, which selects the track; not its place in the list.
        /// </summary>
        public int Id { get; private set; }

        public string Name { get; private set; }
    }
}
