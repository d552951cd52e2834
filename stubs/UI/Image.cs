// Stand-in for Unity UI's UnityEngine.UI.Image, written for this project.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public Sprite sprite;

        /// <summary>
        /// Sizes the rect to the sprite's pixel size (at the canvas' default 100 reference pixels per unit).
        /// </summary>
        public void SetNativeSize()
        {
            RectTransform rt = transform as RectTransform;
            if (sprite == null || rt == null)
            {
                return;
            }
            float scale = 100f / sprite.pixelsPerUnit;
            rt.sizeDelta = new Vector2(sprite.rect.width * scale, sprite.rect.height * scale);
        }
    }
}
