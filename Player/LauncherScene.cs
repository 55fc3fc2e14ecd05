namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The launcher: customer id, the cloud and local tours, downloads.</summary>
        private static void Launcher(SceneBuilder b)
        {
        }
    }
}
