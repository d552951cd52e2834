// Stand-in for Unity UI's UnityEngine.UI.Graphic and MaskableGraphic, written for this project.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private Color colorValue = Color.white;
        private Material materialValue;

        public virtual Color color
        {
            get { return colorValue; }
            set { colorValue = value; }
        }

        public virtual Material material
        {
            // This stub gives null when no material is set; Unity UI gives the graphic's default
            // material.
            get { return materialValue; }
            set { materialValue = value; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
