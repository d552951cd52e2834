// Stand-in for TextMesh Pro's TMPro.TMP_Text and TextMeshProUGUI, written for this project.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        private string m_text = "";
        private float m_fontSize = 36f;
        private float m_fontSizeMax = 72f;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public float fontSizeMax
        {
            get { return m_fontSizeMax; }
            set { m_fontSizeMax = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
