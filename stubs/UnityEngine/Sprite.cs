// Stand-in for the engine (UnityEngine): Sprite (a texture and the rectangle of it that it shows),
// Font (an asset reference) and TextMesh (3D text that keeps its text and look; nothing is drawn).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        private Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (texture == null) throw new System.ArgumentNullException("texture");
            if (rect.x < 0 || rect.y < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
                throw new System.ArgumentException("Could not create sprite: the rectangle lies outside the texture");
            return new Sprite { texture = texture, rect = rect, name = texture.name };
        }
    }

    public class Font : Object
    {
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1f;
    }
}
