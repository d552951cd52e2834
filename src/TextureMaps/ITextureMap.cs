/*
 * A texture-like wrapper with lowercase width and height, pixel get and set, Apply, image loading
 * and PNG encoding, along with the underlying Texture2D.
 */
using UnityEngine;

namespace TextureMaps
{
    public interface ITextureMap
    {
        int width { get; }
        int height { get; }

        void SetPixel(int x, int y, Color color);

        void SetPixels(Color[] colors);

        Color GetPixel(int x, int y);

        void Apply();

        Texture2D Texture { get; }

        void LoadImage(byte[] data);

        byte[] EncodeToPNG();
    }
}
