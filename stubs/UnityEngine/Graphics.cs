// Stand-in for Unity's engine: textures (size read from the image header), sprites and their renderer.
namespace UnityEngine
{
    public struct Rect
    {
        public float width, height;

        public Rect(float x, float y, float width, float height) => (this.width, this.height) = (width, height);
    }

    public struct Vector2
    {
        /// <summary>
        /// Drops both coordinates, while Unity's Vector2 keeps them as x and y.
        /// </summary>
        public Vector2(float x, float y) { }
    }

    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int w, int h) => (width, height) = (w, h);

        // PNG: size in the IHDR chunk; JPEG: size in the first start-of-frame segment.
        public bool LoadImage(byte[] d)
        {
            // Only the size is read, while Unity's LoadImage also decodes the pixels.
            if (d.Length > 24 && d[0] == 0x89 && d[1] == 'P')
            {
                (width, height) = (d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19], d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23]);
                return true;
            }
            for (int i = 2; d.Length > 2 && d[0] == 0xFF && d[1] == 0xD8 && i + 9 < d.Length; i += 2 + (d[i + 2] << 8 | d[i + 3]))
            {
                if (d[i + 1] >= 0xC0 && d[i + 1] <= 0xCF && d[i + 1] != 0xC4 && d[i + 1] != 0xC8 && d[i + 1] != 0xCC)
                {
                    (height, width) = (d[i + 5] << 8 | d[i + 6], d[i + 7] << 8 | d[i + 8]);
                    return true;
                }
            }
            return false;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D t, Rect r, Vector2 pivot) => new Sprite { texture = t };
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }
}
