// Stand-in for Unity UI's UnityEngine.UI.Text, written for this project.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private string textValue = "";

        public virtual string text
        {
            get { return textValue; }
            set { textValue = value; }
        }
    }
}
