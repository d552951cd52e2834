// Stand-in for Unity UI's UnityEngine.UI.RawImage, written for this project.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }
}
