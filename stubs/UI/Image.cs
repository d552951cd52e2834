// Stand-in for Unity UI's UnityEngine.UI.Image, written for this project.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>
        /// Sizes the rect to the sprite's pixel size (at the canvas' default 100 reference pixels per unit).
        /// </summary>
        public void SetNativeSize()
        {
            RectTransform rt = transform as RectTransform;
            if (m_Sprite == null || rt == null)
            {
                return;
            }
            float scale = 100f / m_Sprite.pixelsPerUnit;
            rt.sizeDelta = new Vector2(m_Sprite.rect.width * scale, m_Sprite.rect.height * scale);
        }
    }
}
