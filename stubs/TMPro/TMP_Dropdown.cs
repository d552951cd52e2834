// Stand-in for TextMesh Pro's TMPro.TMP_Dropdown, written for this project.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;

            public OptionData()
            {
            }
        }
    }
}
