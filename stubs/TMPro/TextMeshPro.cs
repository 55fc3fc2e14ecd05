// Stand-in for TextMesh Pro (TMPro): the UI text component keeps its text and look; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_text = string.Empty;
        [SerializeField]
        protected float m_fontSize = 36f;

        public virtual string text { get { return m_text; } set { m_text = value ?? string.Empty; } }
        public float fontSize { get { return m_fontSize; } set { m_fontSize = value; } }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
