// Stand-in for UnityEngine's Texture, Texture2D, Sprite and their enums (engine; not the real library). Texture2D keeps a real pixel array.
namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public sealed class Texture2D : Texture
    {
        readonly Color[] m_Pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_Pixels = new Color[width * height];
        }

        // Writes at once to the pixel copy that GetPixel reads; coordinates outside are ignored.
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = color;
        }

        // Coordinates outside repeat (the default wrap mode).
        public Color GetPixel(int x, int y)
        {
            x = ((x % width) + width) % width; y = ((y % height) + height) % height;
            return m_Pixels[y * width + x];
        }

        // Would upload the pixels to the graphics card; nothing is drawn here.
        public void Apply() { }
    }

    public sealed class Sprite : Object { }
}
