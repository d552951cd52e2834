// Stand-in for TextMesh Pro's TMPro.TMP_Text and TextMeshProUGUI, written for this project.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        private string textValue = "";
        public float fontSize = 36f;
        public float fontSizeMax = 72f;

        public virtual string text
        {
            get { return textValue; }
            set { textValue = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
