// Stand-in for UnityEngine's Texture, Texture2D and Sprite: pixel and sprite data kept in memory; missing art is a blank placeholder.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        Texture2D() : this(4, 4) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }

        // Out-of-range coordinates repeat, as with Unity's default wrap mode.
        int Index(int x, int y) { return ((y % height) + height) % height * width + ((x % width) + width) % width; }
        public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }
        public void SetPixel(int x, int y, Color color) { pixels[Index(x, y)] = color; }
        public void Apply() { }
    }

    public class Sprite : Object
    {
        Sprite() : this(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 100f) { }
        Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            this.texture = texture; this.rect = rect; this.pixelsPerUnit = pixelsPerUnit;
            this.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
        }
        // pivot is given normalized, as in Unity; the property reads it back in pixels.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) { return new Sprite(texture, rect, pivot, pixelsPerUnit); }

        public Texture2D texture { get; }
        public Rect rect { get; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; }
        public float pixelsPerUnit { get; }
        public Bounds bounds => new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0),
            new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
    }
}
