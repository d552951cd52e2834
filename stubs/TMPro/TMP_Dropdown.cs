// Stand-in for TextMesh Pro's TMPro.TMP_Dropdown, written for this project.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            private string m_Text;

            public OptionData()
            {
            }

            public string text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }
        }
    }
}
