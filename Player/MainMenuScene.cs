namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The tour player.</summary>
        private static void MainMenu(SceneBuilder b)
        {
        }
    }
}
